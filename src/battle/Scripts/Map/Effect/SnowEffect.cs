/*
 * Raises its object to a local height of 25 on Awake. It then switches its particle system's
 * emission rate between 10 ("on") and 0 ("off") according to the state name it receives.
 */
using UnityEngine;

[System.Serializable]
public class SnowEffect : MonoBehaviour {
	ParticleSystem ps;
	public virtual void Awake ()
	{

        float heightOffset = 25f;
        Vector3 snowPos = transform.localPosition;
        snowPos.y = heightOffset;
        transform.localPosition = snowPos;
        ps = (ParticleSystem)GetComponent(typeof(ParticleSystem));
	}
	
	void setEffectState(string _stateName)
	{
		switch(_stateName)
		{	
			case "on":
                // Any other state name leaves the current emission rate unchanged.
                ps.emissionRate = 10;				
			break;	

			case "off":
				ps.emissionRate = 0;
			break;	
		}
	}
} // class
