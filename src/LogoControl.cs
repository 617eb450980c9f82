/*
 * Plays a timed logo intro: Start schedules sound cues and a slide of NewLogo through
 * App.MgrTool.YieldMethod delays, reveals OldLogo, and then loads the "title" level on its own
 * unless a click got there first. The m_Click flag is shared by the timers and OnClick. It first
 * blocks clicks and later marks that a click-triggered load has begun.
 */
using UnityEngine;
public class LogoControl : MgrScene
{
    public GameObject OldLogo;
    public GameObject NewLogo;
    public float During = 1;
    /// <summary>
    /// Starts true, so clicks are ignored until the 3.5 s timer clears it.
    /// </summary>
    bool m_Click = true;

    void Start()
    {

        App.MgrAudio.Play("fenrivex_idea", false, 1f, 1f); 
        App.MgrTool.YieldMethod(0.7f, delegate()
        {
            App.MgrAudio.Play("fenrivex_aha", false, 1f, 1f); 
        });
        App.MgrTool.YieldMethod(1.1f, delegate()
        {
            App.MgrAudio.Play("fenrivex_water", false, 1f, 1f);
        });
        App.MgrTool.YieldMethod(1.6f, delegate()
        {
            App.MgrAudio.Play("fenrivex_new_brand", false, 1f, 1f);
        });
        App.MgrTool.YieldMethod(2.9f, delegate()
        {
            App.MgrAudio.Play("fenrivex_end", false, 1f, 1f);
        });
               



        App.MgrTool.YieldMethod(3.1f, delegate()
       {
           TweenPosition.Begin(NewLogo, During, new Vector3(0, -8.9f, 0));
       });

        

        // Delays that add During wait out the slide that begins at 3.1 s; with During = 1 this
        // fires at 4.2 s.
        App.MgrTool.YieldMethod(3.2f + During, delegate()
        {
            OldLogo.SetActive(true);
            App.MgrAudio.Play("cakecome", false, 1f, 1f);
        });
        App.MgrTool.YieldMethod(3.5f, delegate()
        {
            m_Click = false;
        });

        App.MgrTool.YieldMethod(3.9f+During,delegate()
        { 
        App.MgrAudio.Play("magic_grown", false, 1f, 1f); 
        });


                

        App.MgrTool.YieldMethod(4.6f+During, delegate()
        { 
        App.MgrAudio.Play("human_whoosh_1", false, 1f, 1f); 
        });


        // With During = 1 the automatic load fires at 7.3 s, and the early return skips it once
        // OnClick has set m_Click.
        App.MgrTool.YieldMethod(6.3f+During, delegate()
        {          
            if (m_Click)
            {
                return;
            }
            App.MgrAudio.Play("human_whoosh_2", false, 1,1f);
            App.MgrLevel.Load("title", 2, LoadType.StreamFadeAsync);

        });
        
    }

    void OnClick()
    { 
        if (m_Click)
        { 
            return; 
        }
        m_Click = true;
        App.MgrLevel.Load("title", 0, LoadType.StreamFadeAsync);
        GetComponent<Collider2D>().enabled = false;
    }   
}
