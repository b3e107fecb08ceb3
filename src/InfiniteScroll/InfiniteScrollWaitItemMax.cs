/*
 * Infinite scroll whose setup is postponed: Start launches a coroutine that waits for the
 * Topic.Complete.InfiniteScrollWaitItemMax message and only then runs the base class's Start.
 */
using System.Collections;
using Kuchen;
using UnityEngine;

namespace InfiniteScroll
{
    /// <summary>
    /// InfiniteScrollビュー内コンテンツ最下部間での待機する処理
    /// 一番下のコンテンツの読み込みを遅延する
    /// </summary>
    public class InfiniteScrollWaitItemMax : global::InfiniteScroll.InfiniteScroll
    {
        protected override void Start()
        {
            StartCoroutine("WaitItemMax");
        }

        private IEnumerator WaitItemMax()
        {
            yield return this.WaitForMessage("Topic.Complete.InfiniteScrollWaitItemMax", 0f);

            base.Start();
        }
    }
}
