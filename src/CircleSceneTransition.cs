/*
 * Springs the _CutOff value of a sprite parented to the main camera toward 1 for an inward
 * transition or toward 0 otherwise, once per frame until it settles. Screen-space overlay canvases
 * are hidden at start and are re-enabled only when an inward transition finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircleSceneTransition : SceneTransition {

	private SpriteRenderer m_spriteRenderer;
	public float m_currCutoff;
	private float m_velocity;
	
	private bool m_completed;
	
	private List<Canvas> m_disabledCanvases;
	// Use this for initialization
	void Start () {
		m_spriteRenderer = transform.GetComponent<SpriteRenderer>();
		transform.parent = Camera.main.transform;
		transform.localPosition = new Vector3(0, 0, 50);
		
		// The value starts at the opposite end from its target, so the spring has the full range
		// to travel.
		m_currCutoff = TransitionIn ? 0 : 1;
		m_spriteRenderer.material.SetFloat("_CutOff", m_currCutoff);
		
		m_disabledCanvases = new List<Canvas>();
		Canvas[] canvases = Object.FindObjectsOfType<Canvas>();
		foreach(Canvas c in canvases){
			if(c.renderMode == RenderMode.ScreenSpaceOverlay){
				c.enabled = false;
				m_disabledCanvases.Add(c);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!m_completed){
			DoTransition();
		}
	}
	
	void DoTransition(){
		Springy.Spring(ref m_currCutoff, ref m_velocity, TransitionIn ? 1 : 0, 0.6f, Mathf.PI, Time.deltaTime);
		m_spriteRenderer.material.SetFloat("_CutOff", m_currCutoff);
		
		// Within 0.01 of the target, the value is snapped exactly; completion is recorded only
		// when a callback is set, so otherwise the spring keeps running each frame.
		if(m_currCutoff >= 0.99f && TransitionIn || m_currCutoff <= 0.01f && !TransitionIn){
			m_currCutoff = (!TransitionIn ? 0 : 1);
			m_spriteRenderer.material.SetFloat("_CutOff", m_currCutoff);
			if(m_callback != null){
				m_callback(TransitionIn);
				m_completed = true;
				if(TransitionIn){
					Events.instance.Raise(new TransitionInCompletedEvent());
					foreach(Canvas c in m_disabledCanvases){
						c.enabled = true;
					}
				}
			}
		}
	}
}
