// Stand-in for UnityEngine.AnimationCurve (Unity engine): keys evaluated with cubic Hermite
// interpolation between neighbouring keys (clamped outside the first and last key), as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public sealed class AnimationCurve
	{
		readonly List<Keyframe> keyList = new List<Keyframe>();

		public AnimationCurve()
		{
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe k in keys)
				AddKey(k);
		}

		public Keyframe[] keys
		{
			get { return keyList.ToArray(); }
			set
			{
				keyList.Clear();
				foreach (Keyframe k in value)
					AddKey(k);
			}
		}

		public int length
		{
			get { return keyList.Count; }
		}

		public Keyframe this[int index]
		{
			get { return keyList[index]; }
		}

		public int AddKey(Keyframe key)
		{
			int at = 0;
			while (at < keyList.Count && keyList[at].time < key.time)
				at++;
			if (at < keyList.Count && keyList[at].time == key.time)
				return -1;
			keyList.Insert(at, key);
			return at;
		}

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		/// <summary>
		/// Outside the keys this stub always holds the end value. Unity does so only under its
		/// default wrap mode, and repeats the curve under Loop or PingPong.
		/// </summary>
		public float Evaluate(float time)
		{
			if (keyList.Count == 0)
				return 0f;
			if (time <= keyList[0].time)
				return keyList[0].value;
			Keyframe last = keyList[keyList.Count - 1];
			if (time >= last.time)
				return last.value;
			int i = 1;
			while (keyList[i].time < time)
				i++;
			Keyframe a = keyList[i - 1];
			Keyframe b = keyList[i];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
