/*
 * Points a material at the "Futile/Blur" shader and sets its _BlurAmount property to a stored
 * amount multiplied by a fixed scale ratio. The amount comes from the serialized field, from the
 * blurAmount property, or from the two-argument ApplyBlur overload, which also stores it for later
 * calls.
 */
using UnityEngine;

public class BlurShader : MonoBehaviour
{
    [SerializeField]
    private float m_blurAmount = 15;

    /// <summary>
    /// Scales the blur amount into the shader's range, so the default 15 becomes 0.0015.
    /// </summary>
    private float m_defaultScaleRatio = 0.0001f;

    private Shader m_blurShader;

    // Use this for initialization
    public BlurShader()
    {
        m_blurAmount = blurAmount;
    }

    void Awake()
    {
    }

    public void ApplyBlur(Material material)
    {
        if (material == null)
        {
            D.Error("[BlurShader.cs] - no material available!");
            return;
        }

        m_blurShader = Shader.Find("Futile/Blur");

        material.shader = m_blurShader;
        material.SetFloat("_BlurAmount", m_defaultScaleRatio * m_blurAmount);
    }


    public void ApplyBlur(Material material,float blurAmount)
    {
        if (material == null)
        {
            D.Error("[BlurShader.cs] - no material available!");
            return;
        }

        m_blurShader = Shader.Find("Futile/Blur");

        m_blurAmount = blurAmount;

        material.shader = m_blurShader;
        material.SetFloat("_BlurAmount", m_defaultScaleRatio * m_blurAmount);

    }

    public float blurAmount
    {
        get { return m_blurAmount; }
        // Only stores the value; materials already blurred keep their old _BlurAmount until
        // ApplyBlur is called again.
        set
        {
            if (m_blurAmount != value)
            {
                m_blurAmount = value;
            }
        }
    }

}
