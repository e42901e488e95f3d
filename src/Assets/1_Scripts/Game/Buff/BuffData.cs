/*
 * Holds a buff's type, duration, tick, parameters and maintain flag. BuffData2 is a plain
 * serializable record whose Clone copies its fields into a new object. BuffData hides those fields
 * behind same-named properties that keep each value in an NMSSSV wrapper, and it adds param3 and
 * param4. Because the properties use new rather than override, code reading a BuffData through a
 * BuffData2 reference sees the base fields, not the wrapped values.
 */
using System;
using UnityEngine;
using Nettention.Proud;

[Serializable]
public class BuffData2 : ICloneable
{
    public BuffType type;
    public float time;		//buff 유지 시간
    public float tick;		//damagetime 체크 때 사용함
    public float param1;    
    public float param2;
    public bool maintainTag;

    /// <summary>
    /// Virtual, so calling Clone through a BuffData2 reference to a BuffData reaches the override
    /// and yields a BuffData.
    /// </summary>
    virtual public System.Object Clone()    
    {
        BuffData2 buff = new BuffData2();

        buff.type           = type           ;
        buff.time           = time           ;
        buff.tick           = tick           ;
        buff.param1         = param1         ;
        buff.param2         = param2         ;
        buff.maintainTag    = maintainTag    ;

        return buff;
    }
}

public class BuffData : BuffData2
{
    /// <summary>
    /// The wrappers start at zero or false, so a fresh BuffData reads those values until a setter
    /// runs.
    /// </summary>
    private NMSSSV.NmssSvInt	type_           = new NMSSSV.NmssSvInt   (0    );
	private NMSSSV.NmssSvFloat	time_           = new NMSSSV.NmssSvFloat (0.0f );
	private NMSSSV.NmssSvFloat	tick_           = new NMSSSV.NmssSvFloat (0.0f );
	private NMSSSV.NmssSvFloat	param1_         = new NMSSSV.NmssSvFloat (0.0f );
	private NMSSSV.NmssSvFloat	param2_         = new NMSSSV.NmssSvFloat (0.0f );
    private NMSSSV.NmssSvFloat  param3_         = new NMSSSV.NmssSvFloat(0.0f );
    private NMSSSV.NmssSvFloat  param4_         = new NMSSSV.NmssSvFloat(0.0f );
    private NMSSSV.NmssSvBool	maintainTag_    = new NMSSSV.NmssSvBool  (false);

    public BuffData(){}
    /// <summary>
    /// Copies the six shared values through the wrapping properties, leaving the inherited fields
    /// at their defaults. param3 and param4 stay zero because BuffData2 has no such values.
    /// </summary>
    public BuffData(BuffData2 buffdata)
    {
        type            = buffdata.type;
        time            = buffdata.time;
        tick            = buffdata.tick;
        param1          = buffdata.param1;
        param2          = buffdata.param2;
        maintainTag     = buffdata.maintainTag;
    }

    /// <summary>
    /// The enum is stored as its int value and cast back on read.
    /// </summary>
    public new BuffType     type        { get { return (BuffType)type_.Get();       }  
                                          set {        type_.Set((int)value);        } }

    public new float        time	    { get { return           time_.Get() ; }  
                                          set {           time_.Set(value) ; } }
    public new float        tick		{ get { return           tick_.Get() ; }  
                                          set {           tick_.Set(value) ; } }
    public new float        param1	    { get { return         param1_.Get() ; }  
                                          set {         param1_.Set(value) ; } }
    public new float        param2	    { get { return         param2_.Get() ; }  
                                          set {         param2_.Set(value) ; } }
    public float            param3	    { get { return         param3_.Get() ; }  
                                          set {         param3_.Set(value) ; } }
    public float            param4	    { get { return         param4_.Get() ; }  
                                          set {         param4_.Set(value) ; } }
    public new bool         maintainTag	{ get { return    maintainTag_.Get() ; }  
                                          set {    maintainTag_.Set(value) ; } }

    /// <summary>
    /// Copies all eight values, including param3 and param4, through the properties into a new
    /// BuffData. The inherited base fields of the copy remain at their defaults.
    /// </summary>
    override public System.Object Clone()
    {
        BuffData buff = new BuffData();

        buff.type           = type           ;
        buff.time           = time           ;
        buff.tick           = tick           ;
        buff.param1         = param1         ;
        buff.param2         = param2         ;
        buff.param3         = param3         ;
        buff.param4         = param4         ;
        buff.maintainTag    = maintainTag    ;

        return buff;
    }
}
