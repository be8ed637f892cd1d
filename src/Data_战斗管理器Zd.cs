/*
 * Battle-wide state: the registered unit list, the target-detection timing, and the game speed
 * that scales unit timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Data_战斗管理器Zd : MonoBehaviour
{
    public List<GameObject> Obj单位集 = new List<GameObject>();   // 战场上的单位

    // 各单位检测目标的起始时间点与间隔
    public float 单位检测时间点;
    public float 单位检测时间间隔;

    public float TIME游戏速度 = 1;
}
