using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static 单位属性_行动模式;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// 每个测试一个新场景: 示例的战斗管理器与骑士, 由替身的循环运行
public class 骑士测试
{
    readonly Data_战斗管理器Zd 管理器;

    public 骑士测试()
    {
        Loop.Clear();
        管理器 = 战场.创建战斗管理器();
    }

    /// <summary>
    /// Every knight made here faces +1 and defaults to 坚守, which keeps it in place unless a test
    /// says otherwise.
    /// </summary>
    static AI_超级骑士Cjqs 骑士(int 阵营, float x, 单位属性_行动模式 模式 = 坚守) => 战场.创建骑士("骑士", 阵营, 模式, x, 1);

    static void 运行(float 秒)
    {
        // Runs about 秒 / 0.02 steps, e.g. 25 for 0.5 s; the float sum can add one step at the end.
        for (float t = 0; t < 秒; t += Time.deltaTime) Loop.Step();
    }

    static void 运行到(Func<bool> 条件)
    {
        // Gives up after 1000 steps (20 s) and asserts again, so a condition that is never met
        // fails the test.
        for (int 步 = 0; 步 < 1000 && !条件(); 步++) Loop.Step();
        Assert.True(条件());
    }

    static string[] 音效() => AudioSource.played.Select(音效 => 音效.name).ToArray();

    [Fact]
    public void 加入战斗时登记并按检测时间点检测目标_销毁时离开()
    {
        var 甲 = 骑士(0, 0);
        var 乙 = 骑士(1, 5);
        // After one step, both knights are registered in creation order, the detection point is
        // 0.04, and only the first knight has a target; the second gets its target one step later.
        Loop.Step();
        Assert.Equal(new[] { 甲.gameObject, 乙.gameObject }, 管理器.Obj单位集);
        Assert.Equal(0.04f, 管理器.单位检测时间点, 4);
        Assert.Equal(乙.gameObject, 甲.Data.当前目标);
        Assert.Null(乙.Data.当前目标);
        Loop.Step();
        Assert.Equal(甲.gameObject, 乙.Data.当前目标);

        管理器.单位检测时间点 = 2.99f;
        骑士(0, -5);
        Loop.Step();
        Assert.Equal(0, 管理器.单位检测时间点);

        UnityEngine.Object.Destroy(甲.gameObject);
        Loop.Step();
        Assert.DoesNotContain(甲.gameObject, 管理器.Obj单位集);
    }

    [Fact]
    public void 生命值限定在零与上限之间_归零后死亡_DEATH事件销毁()
    {
        var 甲 = 骑士(0, 0);
        甲.Data.生命值 = 150;
        Loop.Step();
        Assert.Equal(100, 甲.Data.生命值);

        // At 0 health the knight plays death0 and loses its collider, but it stays listed until
        // the DEATH event at 0.9 s of the 1 s clip, which 1.2 s passes.
        甲.Data.生命值 = -5;
        Loop.Step();
        Assert.Equal(0, 甲.Data.生命值);
        Assert.False(甲.GetComponent<Collider2D>().enabled);
        Assert.Equal("death0", 甲.Data.Arm.animation.lastAnimationName);
        Assert.Contains(甲.gameObject, 管理器.Obj单位集);
        运行(1.2f);
        Assert.DoesNotContain(甲.gameObject, 管理器.Obj单位集);
    }

    [Fact]
    public void 状态改变时播放其动画_速度随状态()
    {
        var 甲 = 骑士(0, 0);
        甲.Data.动画速度_全局 = 2;
        甲.Data.动画速度_攻击 = 3;
        甲.Data.动画速度_移动 = 0.5f;
        // Each expected speed is the global speed times the state's factor: walk 2 × 0.5 = 1,
        // attack 2 × 3 = 6, hit is 2 alone; the tolerance is 15%.
        foreach (var (状态, 速度) in new[] { ("walk", 1f), ("attack", 6f), ("hit", 2f) })
        {
            甲.Data.当前动画 = 状态;
            Loop.Step();
            Assert.Equal(状态 + "0", 甲.Data.Arm.animation.lastAnimationName);
            Assert.InRange(甲.Data.Arm.animation.timeScale, 速度 * 0.85f, 速度 * 1.15f);
        }
    }

    [Fact]
    public void 无目标时前进_待命回到待命点_坚守不离待命点()
    {
        var 前进者 = 战场.创建骑士("前进", 0, 前进, 0, -1);
        var 待命者 = 骑士(0, 100, 待命);
        // The hold point 97 differs from the spawn x of 100, so the 待命 knight must walk back and
        // stop within 0.1 of it.
        待命者.Data.待命点 = new Vector2(97, 0);
        var 坚守者 = 骑士(0, 200);
        骑士(1, 205);
        运行(0.5f);
        Assert.Equal("walk", 前进者.Data.当前动画);
        Assert.True(前进者.transform.position.x < -0.5f);
        Assert.True(前进者.Data.Arm.armature.flipX);
        Assert.Equal(-1, 前进者.Data.显示方向);
        Assert.Equal(10, 前进者.Data.Data_Rig.mass);
        Assert.Equal(5, 前进者.Data.Data_Rig.drag);
        Assert.Equal("walk", 待命者.Data.当前动画);
        Assert.True(待命者.transform.position.x < 100);

        运行(3);
        Assert.Equal("stand", 待命者.Data.当前动画);
        Assert.InRange(待命者.transform.position.x, 96.9f, 97.1f);
        Assert.False(待命者.Data.Arm.armature.flipX);
        Assert.Equal(1, 待命者.Data.显示方向);
        Assert.NotNull(坚守者.Data.当前目标);
        Assert.Equal("stand", 坚守者.Data.当前动画);
        Assert.Equal(200, 坚守者.transform.position.x);
    }

    [Fact]
    public void 目标只选其他阵营的地面或漂浮单位_迷惑时选友军_视野外除外()
    {
        var 甲 = 骑士(0, 0);
        骑士(0, 3);
        // 甲 must skip its friend at 3 and the flier at 4 and take the floater at 6. The enemy at
        // 12.6 is beyond vision 12, so it is ignored despite taunt range 10.
        骑士(1, 4).Data.单位碰撞类型 = 单位属性_碰撞类型.飞行;
        var 漂浮 = 骑士(1, 6);
        漂浮.Data.单位碰撞类型 = 单位属性_碰撞类型.漂浮;
        骑士(1, 12.6f).Data.嘲讽范围 = 10;
        var 迷惑者 = 骑士(0, -50);
        迷惑者.Data.状态_迷惑 = 0.3f;
        var 友军 = 骑士(0, -47);
        运行(0.2f);
        Assert.Equal(漂浮.gameObject, 甲.Data.当前目标);
        Assert.Equal(友军.gameObject, 迷惑者.Data.当前目标);
        运行(0.2f);
        Assert.Null(迷惑者.Data.当前目标);
    }

    [Fact]
    public void 接触中的目标不被取代_否则接触或减去嘲讽范围更近者取代()
    {
        var 甲 = 骑士(0, 0);
        var 敌 = 骑士(1, 6);
        运行(0.1f);
        // The taunter at 7 with range 3 counts as 7 − 3 = 4, nearer than the enemy at 6, so it
        // takes over; later, even taunt 10 cannot displace the touching knight at 1.5.
        var 嘲讽者 = 骑士(1, 7);
        嘲讽者.Data.嘲讽范围 = 3;
        运行(0.5f);
        Assert.Equal(嘲讽者.gameObject, 甲.Data.当前目标);

        var 接触者 = 骑士(1, 1.5f);
        运行(0.5f);
        Assert.Equal(接触者.gameObject, 甲.Data.当前目标);
        嘲讽者.Data.嘲讽范围 = 10;
        运行(0.5f);
        Assert.Equal(接触者.gameObject, 甲.Data.当前目标);
    }

    [Fact]
    public void 死亡的目标被放弃并立即重选_失效的目标被放弃()
    {
        var 甲 = 骑士(0, 0);
        var 近 = 骑士(1, 1.5f);
        var 远 = 骑士(1, 6);
        运行(0.1f);
        Assert.Equal(近.gameObject, 甲.Data.当前目标);
        // A new target is picked in the same step as the death; moving the next target to 50,
        // beyond vision 12, drops it on the following step.
        近.Data.生命值 = 0;
        Loop.Step();
        Assert.Equal(远.gameObject, 甲.Data.当前目标);
        远.transform.position = new Vector3(50, 0, 0);
        Loop.Step();
        Assert.Null(甲.Data.当前目标);
    }

    [Fact]
    public void 冷却满时近战_ATTACK事件击中目标附近的敌人_目标走远则不中()
    {
        var 甲 = 骑士(0, 0);
        var 目标 = 骑士(1, 1.5f);
        var 附近 = 骑士(1, 3);
        var 友军 = 骑士(0, 2.5f);
        var 较远 = 骑士(1, 4);
        // Only 甲 may attack: 8 + 2 = 10 damage takes the target and the enemy at 3 to 90, while
        // the friend at 2.5 and the enemy at 4 stay at 100.
        foreach (var 他 in new[] { 目标, 附近, 友军, 较远 }) 他.攻击间隔_上限 = 999;
        运行到(() => 目标.Data.生命值 < 100);
        Assert.Equal(0, 甲.攻击间隔);
        Assert.Equal(new[] { "挥剑", "近战" }, 音效());
        Assert.Equal(new[] { 90f, 90f, 100f, 100f }, new[] { 目标, 附近, 友军, 较远 }.Select(他 => 他.Data.生命值));
        Assert.InRange(附近.Data.状态_受伤, 0.15f, 0.2f);
        Loop.Step();
        Assert.True(目标.Data.Data_Rig.velocity.x > 0);
        Assert.True(附近.Data.Data_Rig.velocity.x > 0);
        运行到(() => 甲.Data.当前动画 == "stand");

        运行到(() => 甲.Data.当前动画 == "attack");
        目标.transform.position = new Vector3(3.5f, 0, 0);
        运行到(() => 甲.攻击间隔 == 0);
        Assert.Equal(90, 目标.Data.生命值);
    }

    [Fact]
    public void 目标在8到12之间时跳跃_落地时双倍伤害()
    {
        // The enemy at 10 lies in the 8 to 12 jump band, and vision 5 keeps it from targeting 甲 in
        // return. A hit cancels the first jump and returns the knight to layer 8; the second jump
        // lands for 2 × 10 = 20 damage.
        var 甲 = 骑士(0, 0, 待命);
        var 目标 = 骑士(1, 10);
        目标.Data.视野 = 5;
        运行到(() => 甲.gameObject.layer == 9);
        Assert.Equal("run_attack", 甲.Data.当前动画);
        甲.Data.当前动画 = "hit";
        Loop.Step();
        Assert.False(甲.跳跃状态);
        Assert.Equal(8, 甲.gameObject.layer);
        AudioSource.played.Clear();
        运行到(() => 甲.gameObject.layer == 9);
        运行到(() => 甲.gameObject.layer == 8);
        Assert.Equal(80, 目标.Data.生命值);
        Assert.InRange(目标.Data.状态_受伤, 0.15f, 0.2f);
        Assert.Equal(new[] { "准备跳跃", "跳跃", "跳跃攻击" }, 音效());
        运行到(() => 甲.Data.当前动画 == "stand");
    }

    [Fact]
    public void 挥剑与起跳的音效无目标也播放_打击音效只在有目标时()
    {
        var 甲 = 骑士(0, 0);
        甲.Data.当前动画 = "run_attack";
        运行到(() => 甲.Data.当前动画 == "stand");
        甲.Data.当前动画 = "attack";
        运行到(() => 甲.Data.当前动画 == "stand");
        // Without a target, run_attack still plays its two jump clips and attack plays its swing,
        // but neither 近战 nor 跳跃攻击 is heard.
        Assert.Equal(new[] { "准备跳跃", "跳跃", "挥剑" }, 音效());
    }

    [Fact]
    public void 受击时不移动不攻击_HIT_END后恢复()
    {
        var 甲 = 战场.创建骑士("前进", 0, 前进, 0, 1);
        运行(0.5f);
        甲.Data.当前动画 = "hit";
        while (甲.Data.当前动画 == "hit")
        {
            float 速度 = 甲.Data.Data_Rig.velocity.x;
            Loop.Step();
            Assert.True(甲.Data.Data_Rig.velocity.x < 速度);
        }
        Assert.Equal("stand", 甲.Data.当前动画);

        var 目标 = 骑士(1, 甲.transform.position.x + 1.5f);
        目标.攻击间隔_上限 = 999;
        甲.Data.当前目标 = 目标.gameObject;
        // With a touching target and a full cooldown, the hit is still held for one step before
        // the attack starts.
        甲.攻击间隔 = 甲.攻击间隔_上限;
        甲.Data.当前动画 = "hit";
        Loop.Step();
        Assert.Equal("hit", 甲.Data.当前动画);
        运行到(() => 甲.Data.当前动画 == "attack");
    }
}
