/*
 * Holds one timed event received as JSON: its type, an integer value, an integer list parsed from
 * a comma-separated 'datas' string, and start and end times in yyyyMMddHHmmss form. Init fills
 * every field, using defaults for missing keys, while Update changes only the keys present.
 * isOnEvent and RemainTime compare those times with Timef.time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

using SGuard;

public class EventData : Entity {
    public enum EventType {
        none = -1,
        bonusStage = 0,
        extraStage,
        goldBonus,
        expBonus,
        SlotMachineRateUP,
        specialSlotMachine,
    }

    protected CSecureVar<int> se_type = new CSecureVar<int>();
    protected CSecureVar<int> se_value = new CSecureVar<int>();

    public List<int> datas = new List<int>();

    public EventData( JSONObject data = null ) : base( null ) {
        if( data != null )
            Init( data );
    }

    /// <summary>
    /// Stored as its int value in se_type; an int outside the enum still casts back without error.
    /// </summary>
    public EventType type {
        get { return (EventType)se_type.Get(); }
        protected set { se_type.Set( (int)value ); }
    }

    public int value {
        get { return se_value.Get(); }
        protected set { se_value.Set( value ); }
    }

    public DateTime startTime { get; protected set; }

    public DateTime endTime { get; protected set; }


    /// <summary>
    /// The event is active on [startTime, endTime): true at exactly startTime and false at exactly
    /// endTime.
    /// </summary>
    public bool isOnEvent() {
        return (Timef.time >= startTime && Timef.time < endTime);
    }

    /// <summary>
    /// Gives the milliseconds until endTime, negative once it has passed; each time is truncated to
    /// whole milliseconds before subtracting, so an endTime 1.5 seconds after Timef.time gives
    /// 1500.
    /// </summary>
    public long RemainTime() {
        return endTime.Ticks / TimeSpan.TicksPerMillisecond - Timef.time.Ticks / TimeSpan.TicksPerMillisecond;
    }

    public override void Init( JSONObject data ) {
        this.id = data.GetInt( "id", -1 );
        this.type = Util.Parse<EventType>( data.GetString( "type", "none" ) );
        this.value = data.GetInt( "value", 0 );

        // "datas" must be a comma-separated list of integers; int.Parse throws on any other text,
        // while empty entries are skipped.
        string tempString = data.GetString( "datas", "" );
        string[] strArray = tempString.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
        this.datas = new List<int>();
        for( int i = 0; i < strArray.Length; i++ ) {
            this.datas.Add( int.Parse( strArray[i] ) );
        }

        // Missing times default to Timef.time and one day later, so an event without times runs
        // for a day from load; a string not in yyyyMMddHHmmss form throws FormatException.
        startTime = DateTime.ParseExact( data.GetString( "startTime", Timef.time.ToString( "yyyyMMddHHmmss" ) ), "yyyyMMddHHmmss", CultureInfo.InvariantCulture );
        endTime = DateTime.ParseExact( data.GetString( "endTime", Timef.time.AddDays( 1 ).ToString( "yyyyMMddHHmmss" ) ), "yyyyMMddHHmmss", CultureInfo.InvariantCulture );
    }

    public override void Update( JSONObject data ) {
        if( data.Get( "id" ) != null ) {
            this.id = data.GetInt( "id" );
        }

        if( data.Get( "type" ) != null ) {
            this.type = Util.Parse<EventType>( data.GetString( "type" ) );
        }

        if( data.Get( "value" ) != null ) {
            this.value = data.GetInt( "value" );
        }

        if( data.Get( "datas" ) != null ) {
            string tempString = data.GetString( "datas" );
            string[] strArray = tempString.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries );
            this.datas = new List<int>();
            for( int i = 0; i < strArray.Length; i++ ) {
                this.datas.Add( int.Parse( strArray[i] ) );
            }
        }

        if( data.Get( "startTime" ) != null ) {
            startTime = DateTime.ParseExact( data.GetString( "startTime", Timef.time.ToString( "yyyyMMddHHmmss" ) ), "yyyyMMddHHmmss", CultureInfo.InvariantCulture );
        }

        if( data.Get( "endTime" ) != null ) {
            endTime = DateTime.ParseExact( data.GetString( "endTime", Timef.time.AddDays( 1 ).ToString( "yyyyMMddHHmmss" ) ), "yyyyMMddHHmmss", CultureInfo.InvariantCulture );
        }
    }
}
