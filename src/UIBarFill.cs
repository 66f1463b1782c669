/*
 * Draws a value from 0 to maxValue as a bar by resizing a fill RectTransform along one axis while
 * keeping its thickness. Add, Subtract and SetValue move a target value and set filling; each
 * Update clamps the target, and while filling is set a lagging current value moves toward it at
 * incrementSpeed per second. With delayFill the main fill follows the lagging value, otherwise it
 * jumps to the target, and with secondFill a second rect shows the lagging value. Start reads the
 * full length from the fill's size, so the fill must be laid out at full size.
 */
using UnityEngine;

public class UIBarFill : MonoBehaviour {

    public bool vertical;
    public bool startFull = true;
    public bool delayFill;
    public bool secondFill;
    public float maxValue = 100;
    public float incrementSpeed = 1;
    float targetValue;
    float currentValue;
    public RectTransform fill;
    public RectTransform fillDelayed;
    bool filling;
    bool increasing;
    float maxLength = 1;
    float barThickness;

    /// <summary>
    /// Uses the target rather than the lagging value, so after SetValue(30) on a 100 bar this reads
    /// 0.3 at once.
    /// </summary>
    public float NormalisedValue { get { return Mathf.Clamp(targetValue, 0, maxValue) / maxValue; } }

    void Start() {

        maxLength = vertical ? fill.sizeDelta.y : fill.sizeDelta.x;
        barThickness = vertical ? fill.sizeDelta.x : fill.sizeDelta.y;
        targetValue = currentValue = startFull ? maxValue : 0;
    }

    void Update() {

        targetValue = Mathf.Clamp(targetValue, 0, maxValue);

        if (filling) {
            CalculateFill();
        }

        if (vertical) {
            FillVertical();
        }
        else {
            FillHorizontal();
        }
    }

    void CalculateFill() {
        if (increasing) {
            if (currentValue <= targetValue) {
                currentValue += incrementSpeed * Time.deltaTime;
            } else {
                currentValue = targetValue;
            }
            // Rounding snaps the value once the gap is under about half a unit, which also ends
            // filling.
            if (Mathf.Round(targetValue - currentValue) == 0) {
                currentValue = targetValue;
                filling = false;
            }
        } else {
            if (currentValue >= targetValue) {
                currentValue -= incrementSpeed * Time.deltaTime;
            } else {
                currentValue = targetValue;
            }
            if (Mathf.Round(currentValue - targetValue) == 0) {
                currentValue = targetValue;
                filling = false;
            }
        }
    }

    void FillHorizontal() {
        // Lengths are clamped to at least 1, so an empty bar still keeps a one-unit sliver.
        float targetLength = (targetValue / maxValue) * maxLength;
        float currentLength = (currentValue / maxValue) * maxLength;

        if (delayFill) {
            fill.sizeDelta = new Vector2(Mathf.Clamp(currentLength, 1, maxLength), barThickness);
        } else {
            fill.sizeDelta = new Vector2(Mathf.Clamp(targetLength, 1, maxLength), barThickness);
        }
        
        if (secondFill) {
            fillDelayed.sizeDelta = new Vector2(Mathf.Clamp(currentLength, 1, maxLength), barThickness);
        }
    }
    void FillVertical() {
        float targetLength = (targetValue / maxValue) * maxLength;
        float currentLength = (currentValue / maxValue) * maxLength;

        if (delayFill) {
            fill.sizeDelta = new Vector2(barThickness, Mathf.Clamp(currentLength, 1, maxLength));
        } else {
            fill.sizeDelta = new Vector2(barThickness, Mathf.Clamp(targetLength, 1, maxLength));
        }

        if (secondFill) {
            fillDelayed.sizeDelta = new Vector2(barThickness, Mathf.Clamp(currentLength, 1, maxLength));
        }
    }

    public void Subtract(float value) {
        // Max turns negative amounts into zero; the target may go below zero until Update clamps
        // it.
        targetValue -= Mathf.Max(value, 0);
        filling = true;
        increasing = false;
    }

    public void Add(float value) {
        // One call adds at most maxValue; Update clamps the total back into range.
        targetValue += Mathf.Min(value, maxValue);
        filling = true;
        increasing = true;
    }

    /// <summary>
    /// With retain the values are kept but not rescaled, so the shown fraction changes with the new
    /// max.
    /// </summary>
    public void SetMaxValue(float max, bool fill, bool retain = false) {
        maxValue = max;
        if (!retain) {
            targetValue = currentValue = fill ? max : 0;
        }
    }

    public void SetValue(float value) {
        float oldValue = targetValue;
        targetValue = value;
        filling = true;
        // Direction comes from the previous target, so a lower value set mid-fill turns the
        // animation downward.
        increasing = (oldValue < targetValue);
    }

    public void SetNormalisedValue(float normalisedValue) {
        SetValue(normalisedValue * maxValue);
    }

    /// <summary>
    /// Filling is not set here, so without delayFill the bar drops at once while the lagging value
    /// stays put.
    /// </summary>
    public void EmptyBar() {
        targetValue = 0;
    }

}
