/*
 * Builds a battle manager and two knights per side facing each other, then runs at most 3000 fixed
 * steps of 0.02 s (60 s). Every 25th step (0.5 s) it prints each unit and the clips played since
 * the last report, and it stops once fewer than two factions remain.
 */
using System;
using System.Linq;
using UnityEngine;

// 宿主: 搭建场景, 运行循环, 每半秒打印各单位与播放的音效
Data_战斗管理器Zd 管理器 = 战场.创建战斗管理器();
战场.创建骑士("红骑士甲", 0, 单位属性_行动模式.前进, 0, 1);
战场.创建骑士("红骑士乙", 0, 单位属性_行动模式.前进, -2, 1);
战场.创建骑士("蓝骑士甲", 1, 单位属性_行动模式.待命, 22, -1);
战场.创建骑士("蓝骑士乙", 1, 单位属性_行动模式.坚守, 26, -1);

for (int 步 = 1; 步 <= 3000; 步++)
{
    Loop.Step();
    if (步 % 25 != 0) continue;
    Console.WriteLine($"{Time.time:F1}s");
    foreach (GameObject 单位 in 管理器.Obj单位集)
    {
        Data_单位主属性Dw 数据 = 单位.GetComponent<Data_单位主属性Dw>();
        Console.WriteLine($"  {单位.name} {单位.transform.position} {数据.当前动画} 生命值 {数据.生命值:F0}");
    }
    foreach (AudioClip 音效 in AudioSource.played) Console.WriteLine($"  音效 {音效.name}");
    AudioSource.played.Clear();
    if (管理器.Obj单位集.Select(单位 => 单位.GetComponent<Data_单位主属性Dw>().阵营).Distinct().Count() < 2) break;
}
