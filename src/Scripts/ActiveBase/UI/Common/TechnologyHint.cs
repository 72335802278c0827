/*
 * Shows this hint object and moves its light transform to a screen position, converted to world
 * space through the Camera component on cameraObj.
 */
using System;
using UnityEngine;
using KBN;
/// <summary>
/// 封装了一个技术引导提示所用的翻转的三角形对象，主要方法为指定出现的坐标
/// </summary>
[Serializable]
public class TechnologyHint : MonoBehaviour
{
    public Transform fteLight;
    public GameObject cameraObj;
    public virtual void Awake()
    {
    }
    /// <summary>
    /// 设置三角形的点击提示位置
    /// </summary>
    /// <param name="pos">position.</param>
    public virtual void SetLightPos(Vector2 pos)
    {
        this.gameObject.SetActive(true);
        Camera c = cameraObj.GetComponent(typeof(Camera)) as Camera;
        // ScreenToWorldPoint reads z as the distance from the camera, so z 0 puts the point on the
        // camera's own plane.
        fteLight.transform.position = c.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
        _Global.Log("Hint : Pos : " + fteLight.transform.position);
    }
}
