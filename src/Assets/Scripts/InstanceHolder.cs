/*
 * Creates FTEMgr and MenuAccessorImpl instances when the component wakes, keeping no reference to
 * either.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InstanceHolder : MonoBehaviour
{

	protected virtual void Awake()
	{
		new FTEMgr();
		new MenuAccessorImpl();
	}
}
