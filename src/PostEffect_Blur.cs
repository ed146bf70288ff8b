/// <summary>
/// Blur that fades in over 0.25 seconds when applied, and fades out over 0.25 seconds before being
/// removed.
/// </summary>
public class PostEffect_Blur : PostEffect_BlurBase
{
    public override void apply(UnityEngine.Camera target, PostEffectManager.PostEffectID id)
    {
        base.apply(target, id);

        StartCoroutine(play(0.25f, true));
    }

    public override void remove()
    {
        StartCoroutine(play(0.25f, false));
    }

}
