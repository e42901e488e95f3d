/*
 * Gimmick kinds numbered 0 to 8, plus a rectangular X-Z area given by its minimum and maximum
 * bounds.
 */
using UnityEngine;

public enum GimmickType
{
    None = 0,
    Meteor,
    Slow,
    Poison,
    Flame,
    Waterspout,
    GiftBox,
    GoldBox,
    AwakeBox,
}

public struct GimmickCreateRange
{
    public float minX;
    public float minZ;
    public float maxX;
    public float maxZ;
}
