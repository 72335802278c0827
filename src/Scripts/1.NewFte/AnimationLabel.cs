using KBN;
using UnityEngine;

public class AnimationLabel : KBN.AnimationLabel
{

}
