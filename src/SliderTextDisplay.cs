/*
 * Each frame, in edit mode as well, shows the attached Slider's value times Multiplier as a
 * two-decimal percentage; a value of 0.5 with Multiplier 100 shows "50.00%".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[ExecuteInEditMode]
public class SliderTextDisplay : MonoBehaviour {

    public TextMeshProUGUI ValueText;
    public float Multiplier;

    private Slider _mySlider;
    private Slider mySlider {
        get {
            if (!_mySlider) {
                _mySlider = GetComponent<Slider>();
            }
            return _mySlider;
        }
    }

    private void Update() {
        ValueText.text = (mySlider.value * Multiplier).ToString("0.00") + "%";
    }

}
