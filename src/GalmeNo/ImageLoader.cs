/*
 * Loads a sprite from an AssetBundle into the attached Image and keeps the Image hidden until a
 * matching sprite arrives. LoadAsync subscribes to the asset loader's success and failure topics
 * for the lowercased bundle name, then starts the bundle load after a short delay. OnSucceed picks
 * the named sprite from the texture's sub-assets. Either result destroys this component, and its
 * OnDestroy publishes SceneLoader.Start to pair with the SceneLoader.Stop sent in Start.
 */
using System.Collections;
using System.Linq;
using Kuchen;
using UnityEngine;
using UnityEngine.UI;

namespace GalmeNo
{
    /// <summary>
    /// 画像ローダー
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class ImageLoader : MonoBehaviour
    {
        /// <summary>
        /// AssetBundleの名称
        /// 索引用であるため小文字推奨
        /// </summary>
        [SerializeField]
        private string assetBundleName;

        /// <summary>
        /// テクスチャの名称
        /// </summary>
        [SerializeField]
        private string textureName;

        /// <summary>
        /// スプライトの名称
        /// </summary>
        [SerializeField]
        private string spriteName;

        /// <summary>
        /// Image
        /// </summary>
        private Image image;

        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            this.image = GetComponent<Image>();
            this.image.enabled = false;

            // Any empty name leaves the Image hidden and loads nothing, so the loader can be
            // placed first and driven later through LoadAsync.
            if(string.IsNullOrEmpty(this.assetBundleName)){return;}
            if(string.IsNullOrEmpty(this.textureName)){return;}
            if(string.IsNullOrEmpty(this.spriteName)){return;}

            this.LoadAsync(this.assetBundleName,this.textureName,this.spriteName);
        }

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            this.Publish("SceneLoader.Stop");
        }

        /// <summary>
        /// OnEnable
        /// </summary>
        private void OnEnable()
        {
            if (this.image != null)
            {
                // Re-enabling hides the Image again and requests a new load for the stored names.
                this.image.enabled = false;
                if(string.IsNullOrEmpty(this.assetBundleName)){return;}
                if(string.IsNullOrEmpty(this.textureName)){return;}
                if(string.IsNullOrEmpty(this.spriteName)){return;}
                this.LoadAsync(this.assetBundleName,this.textureName,this.spriteName);
            }
        }

        /// <summary>
        /// OnDestroy
        /// </summary>
        private void OnDestroy()
        {
            this.Publish("SceneLoader.Start");
        }

        /// <summary>
        /// アセットを読み込む
        /// </summary>
        /// <param name="assetBundleName">AssetBundleの名称（索引用であるため小文字推奨）</param>
        /// <param name="textureName">テクスチャの名称</param>
        /// <param name="spriteName">スプライトの名称</param>
        public void LoadAsync(string assetBundleName,string textureName,string spriteName)
        {
            // The lowercased name is stored and used for the topics, while the version lookup
            // receives the argument as it was passed.
            this.assetBundleName = assetBundleName.ToLower();
            this.textureName = textureName;
            this.spriteName = spriteName;

            var assetBundleVersion = GameData.masterData.GetAssetBundleVersion(assetBundleName);
            var succeed = Topic.AssetLoader.LoadAsync.Succeed(this.assetBundleName);
            var failed = Topic.AssetLoader.LoadAsync.Failed(this.assetBundleName);

            // Both handlers are registered before the load starts, so a result cannot be published
            // before anything is listening.
            Kuchen.SubscribeEventOnce.Once(this.SubscribeAndStartCoroutine<AssetBundle, bool>(succeed, OnSucceed));

            Kuchen.SubscribeEventOnce.Once(this.Subscribe<string>(failed, OnFailed));

            // AssetBundle準備完了の通知直後に読み込みを行うとまれに失敗するため
            // 非同期処理を少し遅延させて回避
            StartCoroutine(Util.DelayProcedure(0.015625f, () => {
                // Runs after the 0.015625 s (1/64 s) delay, once the success and failure handlers
                // are already subscribed.
                Util.AssetBundleLoadAsync(assetBundleVersion);
            }));
        }

        /// <summary>
        /// アセットの読み込みに成功した時に呼ばれる
        /// </summary>
        /// <param name="bundle">アセットバンドル</param>
        /// <param name="fromCache">アセットバンドルをキャッシュから読み込んだかどうか</param>
        private IEnumerator OnSucceed(AssetBundle bundle, bool fromCache)
        {
            // The texture is loaded with all its sub-assets, and the sprite is chosen by exact
            // name; for example, a sliced sheet yields one Sprite per slice.
            var request = bundle.LoadAssetWithSubAssetsAsync<Sprite>(this.textureName);
            yield return request;
            var sprite = request.allAssets.ToList().Find(s => this.spriteName.Equals(s.name)) as Sprite;

            // With no match the Image stays disabled, but the component is still destroyed below.
            if (sprite != null)
            {
                this.image.sprite = sprite;
                this.image.SetNativeSize();
                this.image.enabled = true;
            }

            // Only this component is destroyed, not the GameObject, so the Image stays and
            // OnDestroy runs.
            Destroy(this);
        }

        /// <summary>
        /// アセットの読み込みに失敗した時に呼ばれる
        /// </summary>
        private void OnFailed(string errorMessage)
        {
            Destroy(this);
        }
    }
}
