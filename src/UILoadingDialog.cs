using System;
using CYVATRA.UI.Dialogues;
using UnityEngine;

/// <summary>
/// "Please wait" dialog over a background load (a cloud query, an upload): its bar fills over
/// MaximumLoadingTime; the loader reports the end through BackgroundLoadingCompleted. On Success the
/// dialog closes and calls onSuccess; on Failure, or when the time is up first, onFailure.
/// </summary>
public class UILoadingDialog : AbstractDialog<UILoadingDialog>
{
    public enum LoadingState
    {
        InProgress,
        Success,
        Failure
    }

    [SerializeField]
    private UILabel textLabel;

    [SerializeField]
    private UISlider progressBar;

    [SerializeField]
    private float maximumLoadingTime = 10f;

    private string currentText;
    private float elapsed;
    private bool finished;
    private Action onSuccess;
    private Action onFailure;

    /// <summary>Set by the loader when its work ended; read each frame while the dialog is open.</summary>
    public LoadingState BackgroundLoadingCompleted { get; set; }

    /// <summary>Seconds after which the load counts as failed.</summary>
    public float MaximumLoadingTime
    {
        get { return maximumLoadingTime; }
        set { maximumLoadingTime = value; }
    }

    public override bool UseBackButton { get { return false; } }

    public void Show(string text, Action onSuccess = null, Action onFailure = null, bool hideCurrentMenu = false, Action onHide = null, Action onCompleted = null)
    {
        currentText = text;
        this.onSuccess = onSuccess;
        this.onFailure = onFailure;
        elapsed = 0f;
        finished = false;
        BackgroundLoadingCompleted = LoadingState.InProgress;
        HideCurrentMenu = hideCurrentMenu;
        ShowInternal(onHide, onCompleted);
    }

    public override void UpdateData()
    {
        if (textLabel)
        {
            textLabel.text = currentText;
        }
        if (progressBar)
        {
            progressBar.value = 0f;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (finished || !gameObject.activeSelf)
        {
            return;
        }

        elapsed += Time.unscaledDeltaTime;
        if (progressBar)
        {
            progressBar.value = BackgroundLoadingCompleted == LoadingState.Success ? 1f : Mathf.Clamp01(elapsed / maximumLoadingTime);
        }

        if (BackgroundLoadingCompleted != LoadingState.InProgress || elapsed >= maximumLoadingTime)
        {
            finished = true;
            Action done = BackgroundLoadingCompleted == LoadingState.Success ? onSuccess : onFailure;
            Hide(done);
        }
    }
}
