/*
 * Short-lived popup that shows a gold amount and then closes itself. Two seconds after Start,
 * PopupCloseEffect plays a button sound, shrinks and fades the wrapper over 0.2 seconds, and
 * schedules Destroy for the moment the tweens end.
 */
using UnityEngine;

public class Panel_PopupLetter : Panel_Base
{
    // ====================================================
    #region ::::::::::::: Serialization Field
    // ====================================================

    [SerializeField]
    private UILabel label_point;

    [SerializeField]
    private GameObject wrapper;

    #endregion ----------- Serialization Field


    // ====================================================
    #region ::::::::::::: Member Field
    // ====================================================
    #endregion ----------- Member Field


    // ====================================================
    #region ::::::::::::: Constructor / Destructor
    // ====================================================
    #endregion ----------- Constructor / Destructor


    // ====================================================
    #region ::::::::::::: Monobehaviour Method
    // ====================================================

    void Start()
    {
        // Invoke finds the method by its string name, so renaming PopupCloseEffect breaks the
        // automatic close.
        Invoke("PopupCloseEffect", 2f);
    }

    /// <summary>
    /// Shows the amount with a G suffix; for example, 150 becomes "150G".
    /// </summary>
    public void SetPoint(int point)
    {
        label_point.text = new System.Text.StringBuilder(point.ToString()).Append("G").ToString();
    }

    /// <summary>
    /// Invoke calls this method by name, so renaming it stops the delayed removal.
    /// </summary>
    void Destroy()
    {
        GameObject.Destroy(this.gameObject);
    }

    void PopupCloseEffect()
    {
        GameSoundManager.Instance.PlaySFX(GameSoundManager.GameSound.snd_ui_btn, 1.0f, 0.0f, true);

        // The same duration is used for both tweens and for the delayed Destroy, so the object is
        // removed as the animation finishes.
        float duration = 0.2f;

        if (wrapper != null)
        {
            // Fresh tween components are added and play from full size and full opacity down to
            // zero.
            TweenScale ts = wrapper.AddComponent<TweenScale>();
            ts.duration = duration;
            ts.from = Vector3.one;
            ts.to = Vector3.zero;
            ts.PlayForward();

            TweenAlpha ta=wrapper.AddComponent<TweenAlpha>();
            ta.duration = duration;
            ta.from = 1.0f;
            ta.to = 0f;
            ta.PlayForward();
        }
        else
        {
            // With no wrapper there is nothing to animate, so the popup is removed at once.
            Destroy();
        }

        Invoke("Destroy", duration);
    }

    #endregion ----------- Monobehaviour Method


    // ====================================================
    #region ::::::::::::: Entry Method
    // ====================================================
    #endregion ----------- Entry Method

}
