/*
 * Two plain data holders for a text label's drawing settings: one set each for a front and a back
 * label, plus a local offset between them.
 */
using UnityEngine;

public class BufLableData
{
    public bool applyGradient = false;

    public int depth = 0;
    public UILabel.Effect effectStyle = UILabel.Effect.Outline;
    public Vector2 effectDistance = new Vector2();
    public Color effectColor = Color.black;
    
    public Color topColor = Color.black;
    public Color bottomColor = Color.black;
}
public class BufTextData 
{
    public BufLableData front = new BufLableData();
    public BufLableData back = new BufLableData();
    public Vector2 localOffset = new Vector2();
}
