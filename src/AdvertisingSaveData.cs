/*
 * Serializable record holding an array of reward-received flags behind a read-only property.
 */
using UnityEngine;
using System;
[System.Serializable]
public class AdvertisingSaveData
{
    public bool[] _recieveReward;
    public bool[] recieveReward
    {
        get
        {
            return _recieveReward;
        }
    }
}
