/*
 * Builds the scene from code for both the example and the tests: a battle manager with a 0.5 s
 * detection interval, and knights. Each knight is assembled from unit data, a 2D body, a collider,
 * an armature holding clip lengths and timed frame events, and the AI component pointed at that
 * same data.
 */
using DragonBones;
using UnityEngine;

// 场景: 战斗管理器与骑士预制体, 按场景和预制体的设置创建
public static class 战场
{
    public static Data_战斗管理器Zd 创建战斗管理器()
    {
        Data_战斗管理器Zd 管理器 = new GameObject("战斗管理器").AddComponent<Data_战斗管理器Zd>();
        管理器.单位检测时间间隔 = 0.5f;
        return 管理器;
    }

    public static AI_超级骑士Cjqs 创建骑士(string 名字, int 阵营, 单位属性_行动模式 模式, float x, int 前进方向)
    {
        // The tests expect layer 8 here and layer 9 while a jump is in the air.
        GameObject 骑士 = new GameObject(名字) { layer = 8 };
        骑士.transform.position = new Vector3(x, 0, 0);

        Data_单位主属性Dw 数据 = 骑士.AddComponent<Data_单位主属性Dw>();
        数据.生命值 = 数据.生命值_上限 = 100;
        数据.当前动画 = "stand";
        数据.质量 = 10;
        数据.单位行动模式 = 模式;
        数据.前进方向 = 前进方向;
        // The hold point starts at the spawn x, so a 待命 knight returns to where it was created.
        数据.待命点 = new Vector2(x, 0);
        数据.阵营 = 阵营;
        数据.x碰撞体积 = 0.5f;
        数据.视野 = 12;
        数据.Data_Rig = 骑士.AddComponent<Rigidbody2D>();
        骑士.AddComponent<Collider2D>();

        // 骨骼文件中的动画: 长度与帧事件
        数据.Arm = 骑士.AddComponent<UnityArmatureComponent>();
        // Keys are animation states plus "0". Each entry is the clip length in seconds and its
        // (time, event) pairs; for example, attack0 lasts 0.8 s and fires ATTACK at 0.4 s.
        数据.Arm.clips["stand0"] = (1f, new (float, string)[0]);
        数据.Arm.clips["walk0"] = (0.8f, new (float, string)[0]);
        数据.Arm.clips["attack0"] = (0.8f, new[] { (0.15f, "ATTACK_SY1"), (0.4f, "ATTACK"), (0.75f, "ATTACK_END") });
        数据.Arm.clips["run_attack0"] = (1.2f, new[] { (0.1f, "RUN_SY1"), (0.3f, "RUN"), (0.35f, "RUN_SY2"), (0.9f, "RUN_ATTACK"), (1.1f, "ATTACK_RUN_END") });
        数据.Arm.clips["death0"] = (1f, new[] { (0.9f, "DEATH") });
        数据.Arm.clips["hit0"] = (0.4f, new[] { (0.35f, "HIT_END") });

        AI_超级骑士Cjqs AI = 骑士.AddComponent<AI_超级骑士Cjqs>();
        AI.Data = 数据;
        AI.移动速度 = 100;
        AI.攻击力 = 8;
        AI.破甲攻击力 = 2;
        AI.攻击间隔_上限 = 1.5f;
        AI.攻击范围 = 1.5f;
        AI.击退值 = 400;
        AI.打击值 = 10;
        AI.音效_攻击.Add(new AudioClip { name = "挥剑" });
        AI.音效_近战.Add(new AudioClip { name = "近战" });
        AI.音效_准备跳跃.Add(new AudioClip { name = "准备跳跃" });
        AI.音效_跳跃.Add(new AudioClip { name = "跳跃" });
        AI.音效_跳跃攻击.Add(new AudioClip { name = "跳跃攻击" });
        return AI;
    }
}
