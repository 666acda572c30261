namespace CYVATRA.UI.Dialogues
{
    /// <summary>
    /// Asks the player to turn the device to landscape while the screen is portrait.
    /// </summary>
    public class RotateScreenDialogue : AbstractDialog<RotateScreenDialogue>
    {
        public void Show()
        {
            if (!IsActive)
                ShowInternal();
        }

        public override void UpdateData()
        {
        }
    }
}
