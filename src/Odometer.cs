/*
 * Label that counts toward a target number: UpdateValue starts a linear run from the shown value
 * to the new target lasting duration seconds, while InitializeValue jumps straight to it.
 */
using System.Globalization;
using UnityEngine;

public class Odometer : MonoBehaviour
{
    [SerializeField]
    protected UILabel label;

    [SerializeField]
    protected float duration = 1f;

    private float startValue;
    private float currentValue;
    private float elapsed;

    public int TargetValue { get; private set; }

    public void InitializeValue(int value)
    {
        TargetValue = value;
        SetValue(value);
    }

    public void UpdateValue(int value)
    {
        startValue = currentValue;
        TargetValue = value;
        elapsed = 0;
    }

    protected void Update()
    {
        // Lerp clamps its factor at 1, so after duration seconds the value stays at the target.
        if (currentValue != TargetValue)
        {
            elapsed += Time.deltaTime;
            SetValue(Mathf.Lerp(startValue, TargetValue, elapsed / duration));
        }
    }

    private void SetValue(float value)
    {
        currentValue = value;
        // The shown number is truncated toward zero, e.g. 41.9 shows 41.
        label.text = ((int)value).ToString(CultureInfo.InvariantCulture);
    }
}
