using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;


/// <summary> Converts the label's text to it's upper case form, saves it to the text variable,
/// and then sets the label text. Useful useful script if your label is set to lower case so you can
/// change it in the editor and see it without having to put the test in another label or in all caps,
/// which makes it harder to read. Attach this on a label game object. It will check for changes every
/// frame, so you can change a label anywhere and it will always stay in upper case form. </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UILabel))]
public class UIToUpperCase : UIBase
{
    private UILabel label;
    private string text;

    protected override void Awake()
    {
        base.Awake();
        label = GetComponent<UILabel>();
        UpdateLabel();
    }

    private void Update()
    {
        // Comparing against the last capitalised text catches outside edits without retriggering
        // on this script's own write.
        if (text != label.text)
            UpdateLabel();
    }

    private void UpdateLabel()
    {
        // ToUpper follows the current culture's casing rules.
        label.text = label.text.ToUpper();
        text = label.text;
    }
}
