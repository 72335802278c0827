// The alliance boss scene's animations (the part of the AllianceBoss scene the Player makes): the
// boss and its health bar (AllianceBoss.bossAndHealthLabel) move by an Animator whose clips end in
// an animation event that tells the boss menu ("allinace_boss_animation_notice": the boss has shaken,
// gone out left or right, died, or come in). Clips are not written: a clip the scene plays ends
// here half a second later with its event.
using System.Reflection;
using UnityEngine;

namespace UnityPlayer
{
	public class AllianceBossScene : MonoBehaviour
	{
		private const int ClipFrames = 15;
		private Animator animator;
		private string playing = string.Empty;
		private int frames;

		public void Update()
		{
			if (animator == null)
			{
				AllianceBoss scene = GetComponent<AllianceBoss>();
				FieldInfo field = typeof(AllianceBoss).GetField("bossAndHealthLabel", BindingFlags.Instance | BindingFlags.NonPublic);
				GameObject boss = scene == null ? null : field.GetValue(scene) as GameObject;
				animator = boss == null ? null : boss.GetComponent<Animator>();
				if (animator == null)
				{
					return;
				}
			}
			if (animator.playingState != playing)
			{
				playing = animator.playingState;
				frames = 0;
				return;
			}
			if (++frames != ClipFrames)
			{
				return;
			}
			string ended = EventOf(playing);
			if (ended != null)
			{
				KBN.MenuMgr.getInstance().sendNotification("allinace_boss_animation_notice", ended);
			}
		}

		// The animation event at the end of each clip.
		private static string EventOf(string clip)
		{
			switch (clip)
			{
				case "pve-cave-bg-front_quxian":
					return "ShakeOver";
				case "pve-cave-bg-front_boss_left_out_quxi":
					return "LeftOut";
				case "pve-cave-bg-front_boss_right_out_quxi":
					return "RightOut";
				case "pve-cave-bg-front_boss_die_quxian":
					return "DieOver";
				case "pve-cave-bg-front_boss_left_in_quxi":
				case "pve-cave-bg-front_boss_in_quxian":
					return "Over";
			}
			return null;
		}
	}
}
