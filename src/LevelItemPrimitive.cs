/*
 * One saved level item: its prefab name, transform data and optional custom data.
 */
using System;

[Serializable]
public class LevelItemPrimitive
{
	public LevelPrimitiveAbstract primitive;
	public GameObjectPrimitive gameObject;
	public string prefab;
}
