/*
 * Marks controller fields to be filled from the CKGameObjDict on a menu root, looked up by
 * TagName. InitComponents assigns each marked field the found GameObject, its Transform, or a
 * component of the field's type. It keeps filling the other fields after a miss and returns false
 * if any required field stayed unfilled.
 */
using UnityEngine;
using System;
using System.Reflection;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
public class UIComponentAttribute : Attribute 
{
    public string TagName { get; private set; }
    public bool IsRequired { get; private set; }
    public UIComponentAttribute(string tagName, bool isRequired = true)
    {
        TagName = tagName;
        IsRequired = isRequired;
    }

	public static bool InitComponents(GameObject gameObj, object target)
	{
        if (gameObj == null || target == null)
        {
            return false;
        }

		CKGameObjDict goDict = gameObj.GetComponent<CKGameObjDict>();
		if (goDict == null)
		{
			// A root without a dictionary counts as success and leaves every field unset.
			return true;
		}

        bool ret = true;
		Type type = target.GetType();
		// Private fields declared in base classes of the runtime type are not returned by this
		// call, so they are never filled.
		FieldInfo[] fields = type.GetFields(
			BindingFlags.NonPublic
			| BindingFlags.Public
			| BindingFlags.Instance);
		foreach (var field in fields)
		{
			var attrs = field.GetCustomAttributes(typeof(UIComponentAttribute), false);
			if (attrs == null || attrs.Length != 1)
			{
				continue;
			}
			UIComponentAttribute attr = attrs[0] as UIComponentAttribute;
			GameObject fieldObj = goDict.GetGameObject(attr.TagName);
			if (fieldObj == null)
			{
				if (attr.IsRequired)
				{
					ret = false;
				}
				continue;
			}
			Type fieldType = field.FieldType;
			if (fieldType.Equals(typeof(GameObject)))
			{
				field.SetValue(target, fieldObj);
			}
			else if (fieldType.Equals(typeof(Transform)))
			{
				field.SetValue(target, fieldObj.transform);
			}
			else if (fieldType.IsSubclassOf(typeof(Component)))
			{
				Component com = fieldObj.GetComponent(fieldType);
				if (com != null)
				{
					field.SetValue(target, com);
				}
				else if (attr.IsRequired)
				{
					ret = false;
				}
			}
			else if (attr.IsRequired)
			{
				ret = false;
			}
		}

		return ret;
	}
}
