/*
 * Drives one melee unit in a battle: each physics step it clamps health, syncs the DragonBones
 * animation, then steers and picks attacks while alive. The shared battle manager's unit list is
 * used for target scans and hit checks; this unit adds itself on Start and removes itself on
 * destroy. The string Data.当前动画 acts as the state machine, written by 行动, 攻击, 检测生命值 and animation
 * frame events and read by 动画. Frame events apply the damage: ATTACK for the melee swing,
 * RUN_ATTACK for the jump landing, and the *_END events return the unit to stand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class AI_超级骑士Cjqs : MonoBehaviour
{
    // 战斗属性
    public Data_单位主属性Dw Data;

    [TextArea]
    public string 播放动画;
    /// <summary>
    /// Holds the animation name last sent to the armature, so 动画 can tell when Data.当前动画 has
    /// changed and a new fade-in is needed.
    /// </summary>
    public float 移动速度;
    public Vector2 移动方向;
    public 攻击类型_武器类型 攻击武器类型;
    public 攻击类型_物理类型 攻击物理类型;
    public float 攻击力;
    public float 破甲攻击力;
    public float 攻击间隔_上限;
    /// <summary>
    /// Cooldown counter that climbs toward 攻击间隔_上限; an attack may start only once it reaches the
    /// cap, and the ATTACK and RUN_ATTACK events reset it to 0.
    /// </summary>
    public float 攻击间隔;
    public float 攻击范围;
    public float 击退值;
    public float 打击值;

    /// <summary>
    /// True from the RUN frame event until landing or an interrupting animation change; it enables
    /// the jump thrust in 行动 and goes with the switch to layer 9.
    /// </summary>
    public bool 跳跃状态;

    // 音效
    public List<AudioClip> 音效_攻击 = new List<AudioClip>();
    public List<AudioClip> 音效_近战 = new List<AudioClip>();

    public List<AudioClip> 音效_准备跳跃 = new List<AudioClip>();
    public List<AudioClip> 音效_跳跃 = new List<AudioClip>();
    public List<AudioClip> 音效_跳跃攻击 = new List<AudioClip>();

    void Start()
    {
        Data_战斗管理器Zd 战斗管理器 = Find.Get战斗管理器();

        战斗管理器.Obj单位集.Add(gameObject);   // 向单位集中添加自己
        // Each unit gets a start offset from the manager so that detection scans of many units are
        // staggered rather than all firing on the same frame.
        InvokeRepeating("检测目标", 战斗管理器.单位检测时间点, Find.Get战斗管理器().单位检测时间间隔);
        战斗管理器.单位检测时间点 += Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        // The offset moves forward a little per spawned unit and wraps to 0 past 3 seconds, which
        // keeps start delays within about 0 to 3 seconds.
        if (战斗管理器.单位检测时间点 > 3f)
        {
            战斗管理器.单位检测时间点 = 0;
        }
        Data.Arm.AddEventListener(DragonBones.EventObject.FRAME_EVENT, 动画事件响应);
    }

    void OnDestroy()
    {
        Find.Get战斗管理器().Obj单位集.Remove(gameObject);  // 将自己从单位集中移除
    }

    void Update()
    {

    }
    void FixedUpdate()
    {
        // Health is clamped and death set before the animation sync, so a unit that died this step
        // starts its death animation in the same step.
        检测生命值();
        动画();

        if (Data.生命值 > 0)
        {
            行动();
            攻击();
        }

    }

    void 动画()
    {
        if (Data.当前动画 != 播放动画)
        {
            播放动画 = Data.当前动画;
            int index = 0;

            // 跳跃在落地前被打断 (受击或死亡) 时结束跳跃, 变回地面图层
            if (跳跃状态)
            {
                跳跃状态 = false;
                gameObject.layer = 8;
            }

            switch (播放动画)
            {
                case "walk":
                    // The integer Range excludes its upper bound, so this yields 0 and walk plays
                    // the clip named walk0.
                    index = UnityEngine.Random.Range(0, 1);
                    break;


            }

            Data.Arm.animation.FadeIn(播放动画 + index.ToString(), -1, -1, 0, null, DragonBones.AnimationFadeOutMode.SameLayerAndGroup);
        }
        // These branches run every step, so timeScale is rolled again from 0.85 to 1.15 each time,
        // giving a slightly uneven playback speed.
        if (播放动画 == "attack" || 播放动画 == "run_attack")
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_攻击 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "stand") || (播放动画 == "walk"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * Data.动画速度_移动 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
        if ((播放动画 == "death") || (播放动画 == "hit") || (播放动画 == "bighit"))
        {
            Data.Arm.animation.timeScale = Data.动画速度_全局 * UnityEngine.Random.Range(0.85f, 1.15f);
        }
    }

    void 检测生命值()
    {
        if (Data.生命值 < 0)
        {
            Data.生命值 = 0;
        }
        if (Data.生命值 > Data.生命值_上限)
        {
            Data.生命值 = Data.生命值_上限;
        }

        // The death branch runs once: later steps see 当前动画 already set to death and leave it
        // alone, and the DEATH frame event then destroys the object.
        if (Data.生命值 <= 0)
        {
            if (Data.当前动画 != "death")
            {
                GetComponent<Collider2D>().enabled = false;
                Data.当前动画 = "death";
            }

        }

    }

    void 行动()
    {
        Data.Data_Rig.mass = Data.质量;
        // Drag follows mass, and the move forces below multiply by mass times drag, so thrust
        // grows with mass squared; for example mass 2 gives drag 1 and a factor of 2.
        Data.Data_Rig.drag = Data.质量 * 0.5f;

        // While being hit, no steering or thrust is applied, so knockback from others plays out.
        if (Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {

            // 浪
            if (Data.单位行动模式 == 单位属性_行动模式.前进 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                移动方向 = new Vector2(Data.前进方向, 0).normalized;
                if (Data.当前动画 != "walk")
                {
                    Data.当前动画 = "walk";
                }
            }

            // 使单位具有战斗能力
            if (Data.单位行动模式 != 单位属性_行动模式.坚守 && Data.当前目标 != null)  //当目标不为null时
            { // 移动到目标位置      
                // With a target the unit steers straight at it, but it only switches to walk when
                // farther than its reach, 攻击范围 plus the target's x碰撞体积.
                移动方向 = (Data.当前目标.transform.position - this.transform.position).normalized;
                if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > (攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积) && Data.当前动画 != "attack" && Data.当前动画 != "run_attack" && Data.当前动画 != "walk")
                {
                    Data.当前动画 = "walk";
                }
            }

            // 待命模式下返回待命点
            if (Data.单位行动模式 == 单位属性_行动模式.待命 && Data.当前目标 == null && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                // Within 0.1 of the 待命点 the unit stands facing 前进方向; beyond that it walks back.
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }

            }

            // 坚守模式返回待命点
            if (Data.单位行动模式 == 单位属性_行动模式.坚守 && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
            {
                if (Vector2.Distance(transform.position, Data.待命点) > 0.1f)
                {
                    移动方向 = (Data.待命点 - (Vector2)transform.position).normalized;
                    Data.当前动画 = "walk";
                }
                else
                {
                    移动方向 = new Vector2(Data.前进方向, 0).normalized;
                    Data.当前动画 = "stand";
                }

            }


            // Jump thrust only applies after the RUN event sets 跳跃状态; within 6 of the target it
            // uses 5 times the walk force, otherwise 10 times, so a long jump closes distance
            // faster.
            if (Data.当前动画 == "run_attack" && 跳跃状态)
            {
                if (Data.当前目标 != null)
                {
                    if(Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 6f) 
                    {
                        Data.Data_Rig.AddForce(移动方向 * 移动速度 * 5f * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

                    }
                    else
                    {
                        Data.Data_Rig.AddForce(移动方向 * 移动速度 * 10f * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);

                    }

                }
                else
                {
                    Data.Data_Rig.AddForce(移动方向 * 移动速度 * 10f * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
                }
            }

            if (Data.当前动画 == "walk")
            {
                Data.Data_Rig.AddForce(移动方向 * 移动速度 * Data.动画速度_全局 * Data.动画速度_移动 * Data.Data_Rig.mass * Data.Data_Rig.drag * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度);
            }

            if (Data.当前动画 == "stand" || Data.当前动画 == "walk" || Data.当前动画 == "run")
            {
                // When 移动方向.x is zero the unit faces left, since only a strictly positive x clears
                // flipX.
                if (移动方向.x > 0)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;
                    Data.显示方向 = -1;
                }
            }

            // 如果有目标的话
            if (Data.当前目标 != null && (Data.当前动画 == "attack" || Data.当前动画 == "run_attack"))
            {
                // 转身
                if (Data.当前目标.transform.position.x > this.transform.position.x)
                {
                    Data.Arm.armature.flipX = false;
                    Data.显示方向 = 1;
                }
                else
                {
                    Data.Arm.armature.flipX = true;

                    Data.显示方向 = -1;
                }
            }

        }


    }
    void 攻击()
    {
        if (攻击间隔 < 攻击间隔_上限)
        {
            // Recovery speed scales with the global and attack animation speeds and the game
            // speed, so faster attack animations also cool down faster.
            攻击间隔 += Data.动画速度_全局 * Data.动画速度_攻击 * Time.deltaTime * Find.Get战斗管理器().TIME游戏速度;
        }
        // A dead target is dropped and a scan runs at once, instead of waiting for the next
        // repeating 检测目标 call.
        if (Data.当前目标 != null && Data.当前目标.GetComponent<Data_单位主属性Dw>().生命值 <= 0)
        {
            Data.当前目标 = null;
            检测目标();

        }
        if (Data.当前目标 != null && Data.当前动画 != "hit" && Data.当前动画 != "bighit")
        {
            // Checking the current target against itself skips the switch rules in 目标判断, so this
            // mostly drops targets that left vision, died or changed side.
            if (目标判断(Data.当前目标.GetComponent<Data_单位主属性Dw>()) != true)
            {
                Data.当前目标 = null;
                return;
            }
            if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <= 攻击范围 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                // 在攻击范围内
                // 如果攻击间隔随时间恢复
                if (攻击间隔 >= 攻击间隔_上限)
                {
                    if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                    {
                        Data.当前动画 = "attack";
                    }
                }
                else
                {
                    if (Data.当前动画 != "stand" && Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                    {
                        Data.当前动画 = "stand";
                    }

                }

            }
            // 在跳跃范围内
            else if (Vector2.Distance(this.transform.position, Data.当前目标.transform.position) + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 <= 12f && Vector2.Distance(this.transform.position, Data.当前目标.transform.position) + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 > 8f)
            {
                if (Data.当前动画 != "attack" && Data.当前动画 != "run_attack")
                {
                    Data.当前动画 = "run_attack";
                }
            }

        }
    }

    /// <summary>
    /// Every unit in the list is tested in order, and Data.当前目标 is updated inside the loop, so each
    /// later candidate must beat whichever unit was picked just before it.
    /// </summary>
    void 检测目标()
    {
        List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;

        for (int n = 0; n < 单位集.Count; n++)
        {
            Data_单位主属性Dw 数据 = 单位集[n].GetComponent<Data_单位主属性Dw>();

            // 找到目标
            if (目标判断(数据))
            {
                Data.当前目标 = 单位集[n];
            }

        }

    }

    /// <summary>
    /// Rules for a candidate: alive, a different side or this unit confused, not itself, ground or
    /// floating, and inside 视野 plus its x碰撞体积. A different unit replaces the current target only
    /// when the current one is not in contact, meaning farther than both x碰撞体积 plus 1. Then the
    /// candidate must be in contact itself, or its distance minus 嘲讽范围 must be lower. Example:
    /// current at 5 with taunt 0 and candidate at 6 with taunt 2 gives 4 &lt; 5, so it switches.
    /// </summary>
    bool 目标判断(Data_单位主属性Dw data)
    {
        // 能否成为目标
        bool 能否成为目标 = false;

        if (data.生命值 > 0) { 能否成为目标 = true; } else { return false; }

        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) && data != Data) { 能否成为目标 = true; } else { return false; }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) { 能否成为目标 = true; } else { return false; }

        if (Vector2.Distance(transform.position, data.transform.position) < Data.视野 + data.x碰撞体积)
        {
            能否成为目标 = true;
            if (Data.当前目标 == null)
            {
                能否成为目标 = true;
            }
            else
            {
                if (data.gameObject != Data.当前目标)
                {
                    if (Vector2.Distance(transform.position, Data.当前目标.transform.position) > Data.x碰撞体积 + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积 + 1)
                    {
                        if (Vector2.Distance(transform.position, data.transform.position) <= Data.x碰撞体积 + data.x碰撞体积 + 1) 
                        {
                            能否成为目标 = true;
                        }
                        else if (Vector2.Distance(transform.position, data.transform.position) - data.嘲讽范围 < Vector2.Distance(transform.position, Data.当前目标.transform.position) - Data.当前目标.GetComponent<Data_单位主属性Dw>().嘲讽范围)
                        {
                            能否成为目标 = true;
                        } 
                        else
                        {
                            return false;
                        }

                    }
                    else
                    {
                        // The current target is in contact, so no other unit may replace it.
                        return false;
                    }
                }
            }


        }
        else
        {
            return false;
        }

        return 能否成为目标;
    }

    /// <summary>
    /// Splash test for the melee swing: the distance is measured from the current target, not from
    /// this unit, so every valid enemy within 1.5 plus this unit's x碰撞体积 of the target is hit. It
    /// requires Data.当前目标 to be set.
    /// </summary>
    bool 目标判断_冲锋范围(Data_单位主属性Dw data)
    {
        // 能否成为目标
        bool 能否成为目标 = false;

        if (data.生命值 > 0) { 能否成为目标 = true; } else { return false; }

        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) && data != Data) { 能否成为目标 = true; } else { return false; }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) { 能否成为目标 = true; } else { return false; }

        if (!(Vector2.Distance(Data.当前目标.transform.position, data.transform.position) < 1.5f + Data.x碰撞体积))
        {
            return false;
        }

        return 能否成为目标;
    }

    /// <summary>
    /// Landing test for the jump attack: every valid enemy within 2.75 plus this unit's x碰撞体积 of
    /// this unit's own position is hit.
    /// </summary>
    bool 目标判断_跳跃范围(Data_单位主属性Dw data)
    {
        // 能否成为目标
        bool 能否成为目标 = false;

        if (data.生命值 > 0) { 能否成为目标 = true; } else { return false; }

        if ((data.阵营 != Data.阵营 || Data.状态_迷惑 > 0) && data != Data) { 能否成为目标 = true; } else { return false; }
        if (data.单位碰撞类型 == 单位属性_碰撞类型.地面 || data.单位碰撞类型 == 单位属性_碰撞类型.漂浮) { 能否成为目标 = true; } else { return false; }

        if (!(Vector2.Distance(this.transform.position, data.transform.position) < 2.75f + Data.x碰撞体积))
        {
            return false;
        }

        return 能否成为目标;
    }

    void 伤害响应(object[] A)
    {

    }

    /// <summary>
    /// Message target for 打击响应 sent through SendMessage; its float argument is not used here.
    /// </summary>
    void 打击响应(float A)
    {

    }


    void 动画事件响应(string type, DragonBones.EventObject obj)
    {
        if (obj.name == "ATTACK")
        {
            // 近战攻击
            攻击间隔 = 0;

            // The hit allows 1.25 times 攻击范围, so a target that stepped back slightly during the
            // swing can still be hit.
            if (Data.当前目标 != null && Data.生命值 > 0 && Vector2.Distance(this.transform.position, Data.当前目标.transform.position) <  攻击范围 * 1.25f + Data.当前目标.GetComponent<Data_单位主属性Dw>().x碰撞体积)
            {
                输出.输出_音效(音效_近战[UnityEngine.Random.Range(0, 音效_近战.Count)]);


                List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;

                for (int n = 0; n < 单位集.Count; n++)
                {
                    Data_单位主属性Dw 数据 = 单位集[n].GetComponent<Data_单位主属性Dw>();

                    // 找到目标
                    if (目标判断_冲锋范围(数据))
                    {
                        // 输出伤害 
                        输出.输出_伤害(单位集[n], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 1f, 破甲攻击力 * Data.状态_攻击倍率 * 1, 攻击物理类型, 攻击武器类型);
                        // 输出击退
                        float 随机倍率 = UnityEngine.Random.Range(0.25f, 4f);
                        输出.输出_击退(单位集[n], ((Vector2)(单位集[n].transform.position - this.transform.position)).normalized, 击退值 * 1.25f * 随机倍率);

                        // 输出状态
                        输出.输出_状态(单位集[n], "受伤", 0.2f);
                        // 产生打击
                        单位集[n].SendMessage("打击响应", 打击值 * 随机倍率);
                    }
                }
            }
        }
        if (obj.name == "RUN_ATTACK")
        {
            // 跳跃攻击
            攻击间隔 = 0;
            // Landing ends the jump, so the unit goes back to layer 8 before the hit is resolved.
            跳跃状态 = false;

            // 变更图层
            gameObject.layer = 8;

            if (Data.当前目标 != null && Data.生命值 > 0)
            {
                输出.输出_音效(音效_跳跃攻击[UnityEngine.Random.Range(0, 音效_跳跃攻击.Count)]);

                List<GameObject> 单位集 = Find.Get战斗管理器().Obj单位集;

                for (int n = 0; n < 单位集.Count; n++)
                {
                    Data_单位主属性Dw 数据 = 单位集[n].GetComponent<Data_单位主属性Dw>();


                    // 找到目标
                    if (目标判断_跳跃范围(数据))
                    {
                        // 输出伤害 
                        输出.输出_伤害(单位集[n], this.gameObject, 攻击力 * Data.状态_攻击倍率 * 2, 破甲攻击力 * Data.状态_攻击倍率 * 2, 攻击物理类型, 攻击武器类型);
                        // 输出击退
                        输出.输出_击退(单位集[n], ((Vector2)(单位集[n].transform.position - this.transform.position)).normalized, 80f);

                        // 输出状态
                        输出.输出_状态(单位集[n], "受伤", 0.2f);
                        // 产生打击
                        单位集[n].SendMessage("打击响应", 25);
                    }
                }
            }
        }

        if (obj.name == "ATTACK_END")
        {
            Data.当前动画 = "stand";
        }
        if (obj.name == "ATTACK_RUN_END")
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "ATTACK_SY1")
        {
            输出.输出_音效(音效_攻击[UnityEngine.Random.Range(0, 音效_攻击.Count)]);
        }

        if (obj.name == "RUN_SY1")
        {
            输出.输出_音效(音效_准备跳跃[UnityEngine.Random.Range(0, 音效_准备跳跃.Count)]);
        }
        if (obj.name == "RUN_SY2")
        {
            输出.输出_音效(音效_跳跃[UnityEngine.Random.Range(0, 音效_跳跃.Count)]);
        }

        // Takeoff frame: setting 跳跃状态 here is what starts the jump thrust in 行动.
        if (obj.name == "RUN")
        {
            跳跃状态 = true;
            // 变更图层
            gameObject.layer = 9;
        }

        if (obj.name == "HIT_END")
        {
            Data.当前动画 = "stand";
        }

        if (obj.name == "DEATH")
        {
            // The object is destroyed from the death animation event, which runs OnDestroy and
            // removes the unit from the shared list.
            Destroy(gameObject);
        }
    }
}
