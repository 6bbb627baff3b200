/*
 * Records one cat launch as a log event with the cat type name, launch vector and strength,
 * timestamped with local time when constructed and appended tab-separated after the base prefix.
 */
using System;
using UnityEngine;

public class CatFiredLogEvent : LogEvent
{
    public string CatType;
    public Vector3 FireVector;
    public float Strength;

    public CatFiredLogEvent(string cat, Vector3 fireVector, float strength)
    {
        this.eventID = "CTFRE";
        this.timeStamp = DateTime.Now;
        this.CatType = cat;
        this.FireVector = fireVector;
        this.Strength = strength;
    }

    public override string ToString()
    {
        return base.ToString() + string.Format("{0}\tVector:{1}\tStrength{2}", CatType,FireVector,Strength);
    }
}
