/*
 * Shows a gacha's drop rates in a web view. Start requests the gachaId stored by ModalGachaDetail,
 * and the one-shot reply requests the rate data. The one-shot API result calls Open, which shows
 * the viewer, appends the id to the URL and restarts OpenWebView. That coroutine waits until the
 * viewer is ready and then loads the page. OnDisable stops the coroutine and hides the viewer.
 */
namespace Modal
{
    using UnityEngine;
	using System.Collections;
    using System.Collections.Generic;
    using GalmeNo;
    using Kuchen;

    public class ModalGachaRate : ModalBase
    {
        public WebViewer webviewer;
        private int gachaId;
        /// <summary>
        /// Relative path; Open appends the gacha_id query before loading.
        /// </summary>
        private string openURL = "webview/gacha/rate";

        protected override void OnAwake()
        {
            webviewer.gameObject.SetActive(false);
            SetSubscribe();
        }

        void Start()
        {
            this.Publish("Topic.Temp.Request", "ModalGachaRate");
        }

        private void SetSubscribe()
        {
            this.Subscribe<int>("Topic.Temp.Result.ModalGachaRate",
            (gachaId) =>
            {
                this.gachaId = gachaId;
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { "gachaId", this.gachaId }
                };
                this.Publish<Dictionary<string, object>>("Gacha.Api.Request.GachaRate", param);
            }).Once();

            this.Subscribe<Dictionary<string, object>>("Gacha.Api.Result.GachaRate",
            (response) =>
            {
                Open();
            }).Once();
        }

        private void Open()
        {
            this.webviewer.gameObject.SetActive(true);
            // For example, gachaId 12 gives "webview/gacha/rate?gacha_id=12".
            this.openURL = string.Format("{0}?gacha_id={1}", this.openURL, this.gachaId);
            // Stopping by name before starting keeps a single OpenWebView running; the string form
            // is what lets StopCoroutine find it.
            StopCoroutine("OpenWebView");
            StartCoroutine("OpenWebView");
        }

        void OnDisable()
        {
            // Stops a pending load and hides the viewer whenever the modal is disabled.
            this.StopCoroutine("OpenWebView");
            this.webviewer.gameObject.SetActive(false);
        }
        
        private IEnumerator OpenWebView()
        {
            // Waits one frame after the viewer object is activated.
            yield return null;

            // wait webview init
            while (!this.webviewer.IsEnableViewer())
                yield return new WaitForSeconds(0.5f);

            yield return null;

            this.webviewer.OpenURL(this.openURL);
        }
    }
}
