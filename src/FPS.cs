/*
 * Shows an averaged frame rate in the attached GUIText, refreshed every updateInterval seconds.
 * The text is red below 10, yellow below 30 and green otherwise. Without a GUIText it disables
 * itself; otherwise it survives scene loads.
 */
using UnityEngine;

public class FPS : MonoBehaviour 
{
    public float updateInterval = 0.5f;

    private float accum = 0;
    private int frames = 0;
    private float timeleft;

	void Awake()
    {
  
    }
 
    void Start()
    {
		if( GetComponent<GUIText>() == false )
		{
		    Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
		    enabled = false;
		    return;
		}
        DontDestroyOnLoad(this.transform.gameObject);
        timeleft = updateInterval;  
    }
 
    void Update()
    {
        timeleft -= Time.deltaTime;        
        // This averages per-frame rates scaled by timeScale rather than dividing frames by elapsed
        // time. For example, 30 frames at deltaTime 1/60 with timeScale 1 give accum 1800 and fps
        // 1800 / 30 = 60. A timeScale of 0 shows 0.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;
 
        if( timeleft <= 0.0 )
        {
            float fps = accum/frames;
            string format = System.String.Format("{0:F2} FPS\n",fps);
            
            GetComponent<GUIText>().text = format;
 
            if(fps < 10)
            {
                GetComponent<GUIText>().material.color = Color.red;
            }
            else if(fps < 30)
            {
                GetComponent<GUIText>().material.color = Color.yellow;
            }
            else
            {    
                GetComponent<GUIText>().material.color = Color.green;
            }
 
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
    }
}
