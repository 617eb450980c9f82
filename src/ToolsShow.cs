/*
 * Shows one tool at a time from Tools and switches the fire effects on or off. ToolShow activates
 * the tool whose name matches and hides the rest. It also remembers that tool as currentTool and
 * in App.MgrData.ToolName. The gravity and sprite-visibility methods then act on the child
 * Rigidbody2D and SpriteRenderer components of that current tool, and do nothing before one is
 * chosen.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 显示区域工具
/// </summary>
public class ToolsShow : MonoBehaviour
{
    public GameObject[] Tools;
    public GameObject[] FireShows;
    GameObject currentTool;

    /// <summary>
    /// 按钮点击接口
    /// </summary>
    public void ToolShow(string name)
    {
        for (int i = 0; i < Tools.Length; i++)
        {
            // If no name matches, every tool is hidden while currentTool and ToolName keep their
            // old values.
            if (Tools[i].name == name)
            {
                Tools[i].SetActive(true);
                currentTool = Tools[i];
                App.MgrData.ToolName = name;
            }
            else
            {
                Tools[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 控制骨骼动画
    /// </summary>
    int gravityCallCount;
    /// <summary>
    /// The first two calls only count up and do nothing; from the third call on, every child
    /// Rigidbody2D of the current tool gets gravity 0 when zeroGravity is true, or 1 otherwise.
    /// </summary>
    public void ToolGravityScalIsBezer0(bool zeroGravity = true)
    {
        // Counted before the null check, so calls made before any tool is chosen still use up the
        // first two.
        gravityCallCount++;
        if (currentTool == null || gravityCallCount < 3)
        {
            return;
        }

        if (zeroGravity == true)
        {
            Rigidbody2D[] bodies = currentTool.GetComponentsInChildren<Rigidbody2D>();
            foreach (var item in bodies)
            {
                item.gravityScale = 0;
            }
        }
        else
        {
            Rigidbody2D[] bodies = currentTool.GetComponentsInChildren<Rigidbody2D>();
            foreach (var item in bodies)
            {
                item.gravityScale = 1;
            }
        }

    }

    /// <summary>
    /// 子物体SPriteRender变成1
    /// </summary>
    /// <param name="go"></param>
    void ChildSpriteRendersBeOne(GameObject go)
    {
        // Resets every child sprite to opaque white, replacing any tint.
        SpriteRenderer[] renders = go.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].color = new Color(1, 1, 1, 1);
        }
    }
    IEnumerator ChildSpriteRenderBezero(GameObject go)
    {
       while(true)
        {
            SpriteRenderer[] Renders = go.GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < Renders.Length; i++)
            {
                // Alpha drops by 0.25 per fixed step, going 1, 0.75, 0.5, 0.25, 0, so a fully
                // opaque object is hidden on the fourth step.
                Renders[i].color -= new Color(0, 0, 0, 0.25f);
            }
            // Only the first renderer's alpha is checked, so the object needs at least one child
            // SpriteRenderer.
            if (Renders[0].color.a <= 0.01f)
            {
                go.SetActive(false);
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// 使骨骼能显示出来
    /// </summary>
    /// <param name="can"></param>
    public void SpriteCansee(bool can = true)
    {
        if (currentTool == null) return;
        // Sets every child sprite of the current tool to white with alpha 1 or alpha 0; any other
        // tint is lost.
        if (can == true)
        {
            SpriteRenderer[] Renders = currentTool.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer Render in Renders)
            {
                Render.color = new Color(1, 1, 1, 1);
            }
        }
        else
        {
            SpriteRenderer[] Renders = currentTool.GetComponentsInChildren<SpriteRenderer>();
            foreach (SpriteRenderer Render in Renders)
            {
                Render.color = new Color(1, 1, 1, 0);
            }
        }
    }

    public void AllFireShow()
    {
        for (int i = 0; i < FireShows.Length; i++)
        {
            FireShows[i].SetActive(true);
        }
    }
    public void AllFireDontShow()
    {
        for (int i = 0; i < FireShows.Length; i++)
        {
            FireShows[i].SetActive(false);
        }
    }
}
