/*
 * On start, loads every asset under Resources/ProgressAnim/<m_ProgressAnimName>/ and creates one
 * pixel-perfect child UITexture per asset, named after that asset. Each name must have an integer
 * after its first underscore, and that integer becomes the negative local z; e.g. frame_3 sits at
 * z = -3.
 */
using UnityEngine;

public class ProgressAnimTool : MonoBehaviour {

    public string m_ProgressAnimName;

	void Start () {
        Object[] objList = Resources.LoadAll("ProgressAnim/" + m_ProgressAnimName + "/");
        foreach (Object go in objList)
        {
            string tempName = go.name;
            GameObject childGo = new GameObject(tempName);
            Transform childT = childGo.transform;
            childT.parent = this.transform;

            UITexture tex = childGo.AddComponent<UITexture>() as UITexture;
            tex.mainTexture = (go as Texture);
            tex.MakePixelPerfect();
            int index = -1;
            if (!int.TryParse(tempName.Split('_')[1], out index))//out 不能忽略
                throw new System.FormatException(string.Format("\"element name ErrorCodeExtension"));
            Vector3 tempPos = childT.localPosition;
            tempPos.z = -index;
            childT.localPosition = tempPos;
        }
	}
}
