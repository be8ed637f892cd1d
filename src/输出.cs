/*
 * Applies effects to a target: damage, knockback force, a timed status, or a sound played at the
 * origin.
 */
using UnityEngine;

public static class 输出
{
    public static void 输出_伤害(GameObject 目标, GameObject 来源, float 攻击力, float 破甲攻击力, 攻击类型_物理类型 物理类型, 攻击类型_武器类型 武器类型)
    {
        // Health is lowered before the message is sent; for example, attack 8 plus armour-break 2
        // takes a knight from 100 to 90.
        目标.GetComponent<Data_单位主属性Dw>().生命值 -= 攻击力 + 破甲攻击力;
        目标.SendMessage("伤害响应", new object[] { 来源, 攻击力, 破甲攻击力, 物理类型, 武器类型 });
    }

    public static void 输出_击退(GameObject 目标, Vector2 方向, float 力度)
    {
        目标.GetComponent<Rigidbody2D>().AddForce(方向 * 力度);
    }

    public static void 输出_状态(GameObject 目标, string 状态, float 时间)
    {
        Data_单位主属性Dw 数据 = 目标.GetComponent<Data_单位主属性Dw>();
        switch (状态)
        {
            // A status name not listed here is ignored.
            case "受伤": 数据.状态_受伤 = 时间; break;
            case "迷惑": 数据.状态_迷惑 = 时间; break;
        }
    }

    public static void 输出_音效(AudioClip 音效)
    {
        AudioSource.PlayClipAtPoint(音效, new Vector3());
    }
}
