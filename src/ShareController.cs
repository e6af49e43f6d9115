using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameDataEditor;


public class ShareController : CnCController
{
    public UISpriteFont m_font;
    public Texture2D m_soulIcon;
    public Texture2D m_flashlightSlot;
    public Texture2D m_treasureSlot;
    public Texture2D m_charmSlot;

    public Image m_debugImage;

    [HideInInspector]
	public Texture2D m_shareTexture;

    string[] m_shareImageUrls;

    public override void onApplicationStart()
    {
        m_shareImageUrls = new string[] {
            "https://i.imgur.com/ibuqtHn.png",
            "https://i.imgur.com/BKUIAhJ.png",
            "https://i.imgur.com/zTW3H6F.png",
            "https://i.imgur.com/N2nWcrk.png",
            "https://i.imgur.com/6vHrefR.png",
            "https://i.imgur.com/joQNVaV.png",
            "https://i.imgur.com/qyTmwcQ.png"
        };
    }

    public IEnumerator downloadShareAndApplyImage(int p_shareRoom)
    {
        string url = m_shareImageUrls[p_shareRoom];
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            yield break;
        }

        m_shareTexture = new Texture2D(1, 1);
        www.LoadImageIntoTexture(m_shareTexture);
        m_shareTexture.filterMode = FilterMode.Point;
        if (m_gameController.gameState == null)
        {
            applyClearTime(new System.TimeSpan(2, 2, 34, 58));
            applyCharmDetails();
            applyTreasureDetails();
            m_shareTexture.Apply();
            if(m_debugImage)
            {
                m_debugImage.sprite = Utils.ToSprite(m_shareTexture);
            }
            
        }
        else
        {
            if (p_shareRoom < 6)
            {
                applySouls(m_gameController.gameState.totalSoulsCollected);
                applyCharmDetails();
                applyTreasureDetails();
                m_shareTexture.Apply();
            }
            else
            {
                applyClearTime(m_timeController.clearTime);
                applyCharmDetails();
                applyTreasureDetails();
                m_shareTexture.Apply();
            }
        }

        www.Dispose();
    }

    void applyClearTime(System.TimeSpan p_clearTime)
    {
        string t_text = string.Empty;
        if (p_clearTime.Days > 0)
        {
#if SEVERED_WEB
			t_text = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}:{4:D2}", 
				p_clearTime.Days, 
				p_clearTime.Hours, 
				p_clearTime.Minutes,
				p_clearTime.Seconds,
				p_clearTime.Milliseconds);
#else
            t_text = System.String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}:{4:D2}",
                p_clearTime.Days,
                p_clearTime.Hours,
                p_clearTime.Minutes,
                p_clearTime.Seconds,
                p_clearTime.Milliseconds);
#endif
        }
        else
        {
#if SEVERED_WEB
			t_text = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}", 
				p_clearTime.Hours, 
				p_clearTime.Minutes,
				p_clearTime.Seconds,
				p_clearTime.Milliseconds);
#else
            t_text = System.String.Format("{0:D2}:{1:D2}:{2:D2}:{3:D2}",
                    
                   
                    p_clearTime.Hours,
                    p_clearTime.Minutes,
                    p_clearTime.Seconds,
                    p_clearTime.Milliseconds);
#endif
        }

        Sprite t_firstGlyph = m_font.GetSprite(t_text[0].ToString());

        int t_width = (int)t_firstGlyph.textureRect.width * (t_text.Length + 1);
        int t_position_y = 27;
        int t_position_x = m_shareTexture.width/2 - t_width / 2 + (int)(t_firstGlyph.textureRect.width / 2f);

        Color t_color = Color.white;
        int y_index = t_position_y;
        int x_index = t_position_x;

        for (int i = 0; i < t_text.Length; i++)
        {
            Sprite t_sprite = m_font.GetSprite(t_text[i].ToString());

            for (int x = (int)t_sprite.textureRect.x; x < (int)t_sprite.textureRect.x + t_sprite.textureRect.width; x++)
            {
                for (int y = (int)t_sprite.textureRect.y; y < (int)t_sprite.textureRect.y + t_sprite.textureRect.height; y++)
                {
                    t_color = t_sprite.texture.GetPixel(x, y);

                    if (t_color.a <= 0)
                        continue;

                    y_index = t_position_y + y;
                    m_shareTexture.SetPixel(x_index, y_index, t_color);
                }
                x_index += 1;
            }
        }
    }

    void applySouls(int p_soulCount)
    {
        string t_text = p_soulCount.ToString();

        Sprite t_firstGlyph = m_font.GetSprite(t_text[0].ToString());

        int t_width = (int)t_firstGlyph.textureRect.width * (t_text.Length + 1);
        int t_position_y = 27;
        int t_position_x = m_shareTexture.width/2 - t_width / 2;

        Color t_color = Color.white;
		int y_index = t_position_y;
		int x_index = t_position_x;

        for (int i = 0; i < t_text.Length; i++)
        {
            Sprite t_sprite = m_font.GetSprite(t_text[i].ToString());

            for (int x = (int)t_sprite.textureRect.x; x < (int)t_sprite.textureRect.x + t_sprite.textureRect.width; x++)
            {
                for (int y = (int)t_sprite.textureRect.y; y < (int)t_sprite.textureRect.y + t_sprite.textureRect.height; y++)
                {
                    t_color = t_sprite.texture.GetPixel(x, y);

                    if (t_color.a <= 0)
                        continue;

                    y_index = t_position_y + y;
                    m_shareTexture.SetPixel(x_index, y_index, t_color);
                }
                x_index += 1;
            }
        }

        for (int x = 0; x < m_soulIcon.width; x++)
        {
            for (int y = 0; y < m_soulIcon.height; y++)
            {
                t_color = m_soulIcon.GetPixel(x, y);

                if (t_color.a <= 0)
                    continue;

                y_index = t_position_y + y;
                m_shareTexture.SetPixel(x_index, y_index, t_color);
            }
            x_index += 1;
        }
    }

    void applyTreasureDetails()
    {
        int t_position_x = 252;
        int t_position_y = 182;
        int t_margin = 4;
        int t_spacing = 5;
        int t_size = 22;

        Color t_color = Color.white;
        int y_index = t_position_x;
        int x_index = t_position_y;

        List<string> t_treasures = null;
        if (m_gameController.gameState != null)
        {
            t_treasures = m_gameController.gameState.equipedTreasures;
        }
        else
        {
            t_treasures = new List<string>();
            t_treasures.Add("UndeadCurse");
            t_treasures.Add("HolyCurse");
            t_treasures.Add("DevilsBargain");
            t_treasures.Add("SoulTaffy");
        }

        for (int j=0; j< t_spacing; j++)
        {
            for (int x = 0; x < m_treasureSlot.width; x++)
            {
                for (int y = 0; y < m_treasureSlot.height; y++)
                {
                    t_color = m_treasureSlot.GetPixel(x, y);

                    if (t_color.a <= 0)
                        continue;

                    y_index = t_position_x + x;
                    x_index = t_position_y + y - (t_size + t_margin) * j;
                    m_shareTexture.SetPixel(y_index, x_index, t_color);
                }
            }
        }
        
        for(int i=0; i< t_treasures.Count; i++)
        {
            GDETreasureData t_treasure = new GDETreasureData(t_treasures[i]);
            var t_icon = Utils.ToSprite(t_treasure.icon);

            for (int x = 0; x < t_icon.texture.width; x++)
            {
                for (int y = 0; y < t_icon.texture.height; y++)
                {
                    t_color = t_icon.texture.GetPixel(x, y);

                    if (t_color.a <= 0)
                        continue;

                    y_index = t_position_x + x;
                    x_index = t_position_y + y - (t_size + t_margin) * i;
                    m_shareTexture.SetPixel(y_index, x_index, t_color);
                }
            }
         }
    }

    void applyCharmDetails()
    {
        int t_position_x = 22;
        int t_position_y = 182;
        int t_margin = 4;
        int t_spacing = 5;
        int t_size = 22;

        Color t_color = Color.white;
        int y_index = t_position_x;
        int x_index = t_position_y;

        List<string> t_charmList = null;
        if(m_gameController.gameState != null)
        {
            FlashlightState t_flashlightState = m_dataController.playerData.getFlashlightState(m_gameController.gameState.equipedFlashlight);
            t_charmList = t_flashlightState.charms;
        }
        else
        {
            t_charmList = new List<string>();
            t_charmList.Add("beautyCharm");
            t_charmList.Add("rallyCharm");
            t_charmList.Add("gustoCharm");
        }

        for (int k = 0; k < t_spacing; k++)
        {
            for (int x = 0; x < m_charmSlot.width; x++)
            {
                for (int y = 0; y < m_charmSlot.height; y++)
                {
                    if (k == 0)
                    {
                        t_color = m_flashlightSlot.GetPixel(x, y);
                    }
                    else
                    {
                        t_color = m_charmSlot.GetPixel(x, y);
                    }

                    if (t_color.a <= 0)
                        continue;

                    y_index = t_position_x + x;
                    x_index = t_position_y + y - (t_size + t_margin) * k;
                    m_shareTexture.SetPixel(y_index, x_index, t_color);
                }
            }
        }

        for (int i = -1; i < t_charmList.Count; i++)
        {
            Sprite t_icon = null;
            if(i == -1)
            {
                string t_flashlightId = m_gameController.gameState == null ? "VirusflyLantern" : m_gameController.gameState.equipedFlashlight;
                GDEFlashlightData t_flashlight = new GDEFlashlightData(t_flashlightId);
                t_icon = Utils.ToSprite(t_flashlight.spritePath + "-icon");
            }
            else
            {
                GDECharmData t_charm = new GDECharmData(t_charmList[i]);
                t_icon = Utils.ToSprite(t_charm.icon);
            }

            for (int x = 0; x < t_icon.texture.width; x++)
            {
                for (int y = 0; y < t_icon.texture.height; y++)
                {
                    t_color = t_icon.texture.GetPixel(x, y);

                    if (t_color.a <= 0)
                        continue;

                    y_index = t_position_x + x - 1;
                    x_index = t_position_y + y - (t_size + t_margin) * (i + 1);
                    m_shareTexture.SetPixel(y_index, x_index, t_color);
                }
            }
        }
    }
}
