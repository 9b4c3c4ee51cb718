/*
 * Base for input devices that also draw themselves with GUI textures. The subclass constructor
 * sets the texture paths and dot scale. Draw loads both textures on its first call, then paints
 * the background over the target rectangle and a dot offset by the current axes.
 */
using UnityEngine;

public abstract class PlayerInputSimpleDraw : PlayerInputDevice {
  abstract public Rect TargetRect {
    get;
    set;
  }

  protected Rect m_targetRect;
  protected string m_bgTexPath;
  protected string m_dotTexPath;
  protected float m_dotScaling = 0.1f;

  private bool m_isInitialized = false;
  private Texture2D m_bgTex;
  private Texture2D m_dotTex;

  virtual public void Draw() {
    if (!m_isInitialized) {
      m_bgTex = (Texture2D)Resources.Load(m_bgTexPath);
      m_dotTex = (Texture2D)Resources.Load(m_dotTexPath);
      m_isInitialized = true;
    }
    // A zero-width rectangle skips drawing, though the textures are still loaded.
    if (m_targetRect.width != 0) {
      GUI.DrawTexture(m_targetRect, m_bgTex);
      // With both axes at 0 the dot, sized dotScaling of the rectangle, is centered. AxisY is
      // negated because GUI y grows downward.
      Vector2 dotPos = new Vector2(m_targetRect.xMin + 0.5f * m_targetRect.width * (1 + AxisX - m_dotScaling),
                               m_targetRect.yMin + 0.5f * m_targetRect.height * (1 + -AxisY - m_dotScaling));
      GUI.DrawTexture(new Rect(dotPos.x, dotPos.y, m_targetRect.width * m_dotScaling, m_targetRect.height * m_dotScaling), m_dotTex);
    }
  }
}
