/// <summary>
/// Movement modes, collision kinds, and weapon and physical attack types.
/// </summary>
public enum 单位属性_行动模式 { 前进, 待命, 坚守 }

// 飞行单位不可作为目标
public enum 单位属性_碰撞类型 { 地面, 漂浮, 飞行 }

public enum 攻击类型_武器类型 { 近战 }

public enum 攻击类型_物理类型 { 物理 }
