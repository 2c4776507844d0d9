/*
 * Calls Emit on the assigned particle emitter each time it is enabled, if m_emitOneEnable is set.
 */
using UnityEngine;

public class ParticleEffect : MonoBehaviour
{
        
	public ParticleEmitter m_particleEmitter;
	public bool m_emitOneEnable = false;
    
	private void OnEnable () 
	{
        if(m_emitOneEnable)
        {
		    m_particleEmitter.Emit();
        }
	}
	
}
