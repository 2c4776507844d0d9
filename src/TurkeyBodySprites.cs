/*
 * Bundles the body, tail, wing and leg sprites of one turkey coloring so they can be set in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class TurkeyBodySprites
{
    public Sprite Body;
    public Sprite Tail;
    public Sprite Wing;
    public Sprite Leg;
}
