/*
 * Serializable record of when energy was last reloaded, kept as an en-US date string and ordered
 * by that time.
 */
using UnityEngine;
using System;
using System.Globalization;

[Serializable()]
public class CloudData : IComparable<CloudData>
{
    public string lastEnergyReload;

    public CloudData()
    {
        LastEnergyReload = DateTime.UtcNow;
    }

    public DateTime LastEnergyReload
    {
        get { return DateTime.Parse(lastEnergyReload, new CultureInfo("en-US")); }
        // The en-US general format keeps whole seconds only, so parts of a second are lost when
        // the value is read back.
        set { lastEnergyReload = value.ToString(new CultureInfo("en-US")); }
    }

    public int CompareTo(CloudData other)
    {
        return DateTime.Compare(LastEnergyReload, other.LastEnergyReload);
    }
}
