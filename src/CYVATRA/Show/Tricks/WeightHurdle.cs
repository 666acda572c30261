using UnityEngine;
using elbeRo.General;

namespace CYVATRA.Show.Tricks
{
  /// <summary>
  /// Wackelt ein WeightHurdle.
  /// </summary>
  public sealed class WeightHurdle : CachedMonoBehaviour
  {
    /// <summary>
    /// Benötigte Zeit, die die Schräglage benötigen soll
    /// </summary>
    float rotateTargetTime = 0.5f;

    /// <summary>
    /// Wieviel Zeit an der Schräglage des Hurdles vergangen ist.
    /// </summary>
    float rotateTimePassed = 0f;

    /// <summary>
    /// Der Winkel, den das Hurdle einnehmen soll.
    /// </summary>
    float targetRotation = 0;

    /// <summary>
    /// Delay zwischen Hinstellen und Weiterschwingen
    /// </summary>
    float delay = 0.5f;

    /// <summary>
    /// Die Münzen, die am Hürdenrand zurückgehalten werden.
    /// </summary>
    private GameObject[] coins;

    /// <summary>
    /// True from setTargetRotation until the hurdle is upright again.
    /// </summary>
    bool isRotating = false;

    /// <summary>
    /// Animiert regelmäßig die Rotation.
    /// </summary>
    private void Update()
    {
      if (isRotating)
      {
        rotateTimePassed += Time.deltaTime;
        // Lerps from the current rotation each frame with a growing factor, so the motion eases
        // and reaches the target when the factor reaches 1.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, targetRotation), Mathf.SmoothStep(0, 1, rotateTimePassed / rotateTargetTime));

        //Zielwert erreicht
        if (rotateTimePassed >= rotateTargetTime)
        {
          transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, targetRotation);
          rotateTimePassed = 0f;

          //Hürde auf 0 stellen
          if (targetRotation != 0)
          {
            // After reaching the tilt, it swings back to 0 and then stops, so a push always ends
            // upright.
            setTargetRotation(0);
          }
          //Hürde steht aufrecht
          else
          {
            isRotating = false;
          }
        }
      }
    }

    /// <summary>
    /// Neuer Zielwert für die Hürde.
    /// </summary>
    /// <param name="target">Winkel, den die Hürde einnehmen soll.</param>
    public void setTargetRotation(float target)
    {
      this.isRotating = true;
      // The cosine of the y rotation scales the tilt: facing 0° gives the full angle, 90° gives
      // none, 180° reverses it.
      targetRotation = target * Mathf.Cos(transform.rotation.eulerAngles.y * Mathf.Deg2Rad);
    }
  }
}
