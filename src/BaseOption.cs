/*
 * Abstract choice: display text plus the action SelectOption performs.
 */
using UnityEngine;
using UnityEngine.Events;

public abstract class BaseOption : MonoBehaviour {
    public string OptionText;
    
    public abstract void SelectOption();
}
