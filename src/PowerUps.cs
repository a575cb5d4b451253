/*
 * Lists the power-up kinds, with none serving as the no-power-up value.
 */
using UnityEngine;
public enum PowerUps
{
    range,extra_slot,speed,time,none
}
