/*
 * Tab button that publishes its tabNo with either the TabModal or the Tab topic, chosen by
 * isModal.
 */
using Kuchen;

public class ButtonTab : ButtonBase
{
    public bool isModal = false;

    public TabNo tabNo;

    public enum TabNo
    {
        /// <summary>
        /// Values start at zero, so Tab3 is sent as 2.
        /// </summary>
        Tab1 = 0,
        Tab2,
        Tab3,
        Tab4,
        Tab5,
        Tab6,
        Tab7,
        Tab8,
        Tab9,
    }

    protected override string onClickTopic
    {
        get
        {
            if (this.isModal)
            {
                return "TabModal";
            }

            return "Tab";
        }
    }

    protected override void OnClick()
    {
        this.Publish(onClickTopic,tabNo);
        this.PostOnClick();
    }
}
