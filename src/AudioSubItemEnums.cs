/*
 * Declares two enums: whether a sub-item is a clip or an item, and how sub-items are picked.
 */
using UnityEngine;
using System;
using DG.Tweening;

public enum AudioSubItemType {
    Clip,
    Item
}

public enum AudioPickSubItemMode {
    Disabled,
    Random,
    RandomNotSameTwice,
    Sequence,
    SequenceWithRandomStart,
    AllSimultaneously,
    TwoSimultaneously,
    StartLoopSequenceWithFirst,
    RandomNotSameTwiceOddsEvens
}
