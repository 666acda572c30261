using System.Reflection;
using UnityEngine;
using elbeRo.Legacy.NGUIExtensions.UI;
using elbeRo.Localization;

/// <summary> Simple item selection script working with just about any kind of array or List. </summary>
[RequireComponent(typeof(UILabel))]
public class UIListSelection : UIBase
{
    private UILabel label;
    public string displayName;
    public bool localize;
    private object[] m_items;
    private int m_selectedIndex;

    public bool cycle = true;

    // Callback type
    public delegate void ListSelectionDelegate();

    /// <summary> Event called at when selection changes. </summary>
    public event ListSelectionDelegate OnSelectionChanged;

    /// <summary> Gets or sets the game objects. </summary>
    /// <value> The game objects. </value>
    public object[] Items
    {
        get { return m_items; }
        set
        {
            m_items = value;
            // A new list always starts at the first item, which refreshes the label and raises the
            // event.
            SelectedIndex = 0;
        }
    }

    /// <summary> Gets or sets the index of the selected. </summary>
    /// <value> Index of the selected. </value>
    public int SelectedIndex
    {
        get { return m_selectedIndex; }
        set
        {
            // A null list or an out-of-range value resets to 0 without updating the label or
            // raising the event.
            m_selectedIndex = 0;
            if (Items != null && value >= 0 && Items.Length > value)
            {
                m_selectedIndex = value;
                UpdateSelection();
            }
        }
    }

    /// <summary> Gets or sets the selected game object. </summary>
    /// <value> The selected game object. </value>
    public object SelectedItem
    {
        get
        {
            // The setter never stores a negative index, so only the upper bound is checked.
            if (Items != null && Items.Length > SelectedIndex)
                return Items[SelectedIndex];
            else
                return null;

        }
        set
        {
            if (Items != null)
            {
                for (int i = 0; i < Items.Length; i++)
                {
                    // Compares references, so a boxed value or an equal but distinct object falls
                    // through to index 0.
                    if (m_items[i] == value)
                    {
                        SelectedIndex = i;
                        return;
                    }
                }
            }

            SelectedIndex = 0;
        }
    }

    /// <summary> Called when the object is initialized. </summary>
    protected override void Awake()
    {
        base.Awake();
        label = GetComponent<UILabel>();
        UpdateSelection();
    }

    /// <summary> Called when this instance is enabled. </summary>
    protected override void OnEnable()
    {
        // base OnEnable
        base.OnEnable();
    }

    /// <summary> Selects the next game object. </summary>
    public void SelectNext()
    {
        if (Items != null)
        {
            int index = m_selectedIndex + 1;
            // Without cycle the clamp holds at the last item. On an empty list the clamp yields
            // -1, which the setter turns into 0.
            if (cycle && index >= Items.Length)
                index = 0;

            index = Mathf.Clamp(index, 0, Items.Length - 1);

            SelectedIndex = index;
        }
    }

    /// <summary> Selects the previous game object. </summary>
    public void SelectPrevious()
    {
        if (Items != null)
        {
            int index = m_selectedIndex - 1;
            if (cycle && index < 0)
                index = Items.Length - 1;

            index = Mathf.Clamp(index, 0, Items.Length - 1);

            SelectedIndex = index;
        }
    }

    private void UpdateSelection()
    {
        if (Items != null && Items.Length > SelectedIndex && label)
        {
            string display = Items[SelectedIndex].ToString();
            if (!string.IsNullOrEmpty(displayName))
            {
                // displayName names a public field whose value is shown. A missing field or a null
                // value falls back to ToString.
                FieldInfo fieldInfo = Items[SelectedIndex].GetType().GetField(displayName);
                if (fieldInfo != null)
                {
                    object value = fieldInfo.GetValue(Items[SelectedIndex]);

                    if (value != null)
                        display = value.ToString();
                }
            }

            if (localize)
                display = Localizer.Get(display);

            label.text = display;
        }

        // Raised even when the list or label is missing, including the call from Awake.
        if (OnSelectionChanged != null)
            OnSelectionChanged();
    }
}
