/*
 * Modal shown when gacha data has expired; it holds no state and re-enables buttons on Start so
 * the dialog can be answered.
 */
namespace Modal
{
    using UnityEngine;
    using Kuchen;

    public class ModalGachaDataUpdate : ModalBaseInvalidEscapeKey
    {
        protected override void OnAwake()
        {
        }

        void Start()
        {
            this.Publish<bool>("Button.SetEnabled", true);
        }
    }
}
