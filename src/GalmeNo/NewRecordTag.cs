/*
 * Hides the child named Image on wake and shows it the first time a message arrives on
 * ActivateTopic; the subscription fires at most once.
 */
using Kuchen;
using UnityEngine;

namespace GalmeNo
{
    public class NewRecordTag : MonoBehaviour
    {
        public const string ActivateTopic = "NewRecordTag.OnActive";
        GameObject imageObject;

        void Awake()
        {
            imageObject = transform.Find("Image").gameObject;
            imageObject.SetActive(false);

            this.Subscribe(ActivateTopic, () =>
            {
                imageObject.SetActive(true);
            }).Once();
        }
    }
}
