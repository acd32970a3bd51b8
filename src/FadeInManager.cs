/*
 * Plays the opening logo fade, then fades the whole panel out. Update waits m_firstElapsedTime
 * seconds, then on the next frame RealStart queues the logo texture and enables the TweenAlpha of
 * only the first queued texture. EndAlpha drops the head of the queue and starts the next tween,
 * or tells the LoginScene the fade-in is done once the queue is empty. After that Update lowers
 * the panel's alpha each frame and deactivates this object at zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class FadeInManager : FFMonoBehaviour {

	public bool m_firstSetting = false;
	public UITexture 	m_ciTexture;
	public UIPanel      m_panel;
	public LoginScene   m_loginScene;
	private  List<UITexture>	m_textureLIst = new List<UITexture>();
	/// <summary>
	/// Seconds to wait before starting the first tween, counted down by Time.deltaTime.
	/// </summary>
	public float m_firstElapsedTime = 1.0f;

	private  float speed = 0.01f;

	// Update is called once per frame
    	public void Update () 
    	{
        	if(m_firstElapsedTime > 0.0f)
		{
			m_firstElapsedTime -= Time.deltaTime;
			return ;
		}

        	if(m_firstSetting == false)
        	{
            	RealStart();
            	m_firstSetting = true;
            	return ;
        	}

        	// The panel fade waits until every queued texture has finished.
        	if(m_textureLIst.Count != 0)
            	return ;

        	// speed is applied per frame, not per second: 0.01 takes 100 frames to go from 1 to 0
        	// at any frame rate.
        	m_panel.alpha -= speed;

        	if(m_panel.alpha <= 0.0f)
        	{
              		gameObject.SetActive(false);
        	}

    	}

    	public void RealStart()
    	{
        	m_textureLIst.Add(m_ciTexture);

        	for(int i = 0; i < m_textureLIst.Count; ++ i)
        	{
            	TweenAlpha alpha = m_textureLIst[i].GetComponent<TweenAlpha>();
            	if(i == 0)
            	{
                   	alpha.enabled = true;
            	}
            	else
            	{
                	alpha.enabled = false;
            	}
        	}
    	}

	public void EndAlpha()
	{
		m_textureLIst.RemoveAt(0);
		
		if(m_textureLIst.Count != 0)
		{
			m_textureLIst[0].GetComponent<TweenAlpha>().enabled = true;
		}
		else
		{
			m_loginScene.EndFadeIn();
		}
	}
}
