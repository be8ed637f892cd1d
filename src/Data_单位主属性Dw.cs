/*
 * Holds one unit's state, shared by the AI, the effect helpers in 输出 and the tests. Its only logic
 * counts the confusion and hurt timers down by game time each fixed step.
 */
using UnityEngine;
using DragonBones;

public class Data_单位主属性Dw : MonoBehaviour
{
    // 生命
    public float 生命值;
    public float 生命值_上限;

    // 动画
    public string 当前动画;
    public UnityArmatureComponent Arm;
    public float 动画速度_全局 = 1;
    public float 动画速度_移动 = 1;
    public float 动画速度_攻击 = 1;

    // 移动
    public Rigidbody2D Data_Rig;
    public float 质量;
    public 单位属性_行动模式 单位行动模式;
    public int 前进方向;
    public Vector2 待命点;
    public int 显示方向;

    // 战斗
    public GameObject 当前目标;
    public int 阵营;
    public 单位属性_碰撞类型 单位碰撞类型;
    public float x碰撞体积;
    public float 视野;
    public float 嘲讽范围;

    // 状态
    public float 状态_攻击倍率 = 1;
    public float 状态_迷惑;
    public float 状态_受伤;

    void FixedUpdate()
    {
        // 状态随游戏时间递减至0
        float 时间 = Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // At game speed 1, a timer of 0.3 drops by 0.02 a step and reaches 0 after 15 steps; Max
        // keeps it from going below zero.
        状态_迷惑 = System.Math.Max(0, 状态_迷惑 - 时间);
        状态_受伤 = System.Math.Max(0, 状态_受伤 - 时间);
    }
}
