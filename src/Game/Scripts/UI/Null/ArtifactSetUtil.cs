/*
 * Empty MonoBehaviour with no behaviour of its own.
 */
using System;
using UnityEngine;
using KBN;

[Serializable]
public class ArtifactSetUtil : MonoBehaviour
{
	public ArtifactSetUtil()
	{
	}

	public virtual void Main()
	{
	}
}
