/*
 * Forces every key of the particle animator's color animation to one color, using the assigned
 * animator or the one on this object, reapplied on wake, every frame and each inspector edit.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleColor : MonoBehaviour
{

    public Color color;
    public ParticleAnimator anim;
    void Awake()
    {
        reload();
    }
    void Update()
    {
        reload();
    }
    void OnValidate()
    {
        reload();
    }
    void reload()
    {
        if (anim == null)
        {
            anim = GetComponent<ParticleAnimator>();
        }

        if (anim != null)
        {
            for (int i = 0; i < anim.colorAnimation.Length; ++i)
            {
                anim.colorAnimation[i] = color;
            }
        }
    }
}
