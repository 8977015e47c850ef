/*
 * Serializable record that pairs a level id with its recorded list of tutorial steps; an inspector
 * validation hook fills in an id that is still unset.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Tutorial
{
    [ValidateInput("AutoIncrease", InfoMessageType = InfoMessageType.Error)]
    public int id = -1;

    public List<TutorialAction> steps;

    public Tutorial(int id, List<TutorialAction> steps)
    {
        this.id = id;
        this.steps = steps;
    }

    /// <summary>
    /// Always reports valid; as a side effect an id still at -1 becomes the last index of the
    /// configured tutorial list, e.g. 4 when five tutorials exist.
    /// </summary>
    bool AutoIncrease (int val)
    {
        this.id = this.id != -1 ? this.id : GameConfig.instance.tutorialData.tutorials.Count - 1;
        return true;
    }
}
