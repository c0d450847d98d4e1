/*
 * Opens a submenu. Selecting it saves a copy of the current choices in a new list and replaces the
 * choices with SubOptions. It then appends BackOption after linking it to this parent, so
 * BackOption can restore the saved choices.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParentOption : BaseOption {
    public BackOption BackOption;
    public List<BaseOption> SubOptions;

    /// internal since it will not be initialized until run-time
    internal List<BaseOption> previousOptions;

    public override void SelectOption() {
        previousOptions = new List<BaseOption>();
        foreach (BaseOption op in CanvasManager.Reference.CurrentChoices) {
            previousOptions.Add(op);
        }

        CanvasManager.Reference.ClearChoices();
        foreach (BaseOption op in SubOptions) {
            CanvasManager.Reference.AppendChoice(op);
        }

        if (BackOption) {
            BackOption.parentOption = this;
            CanvasManager.Reference.AppendChoice(BackOption);
        }
    }

    private void Update()
    {
        // Checked every frame: once it has no sub-options left, this option removes itself from
        // the visible choices.
        if (SubOptions == null || SubOptions.Count == 0)
        {
            if (CanvasManager.Reference.CurrentChoices.Contains(this))
            {
                CanvasManager.Reference.RemoveChoice(this);
            }
        }
    }
}
