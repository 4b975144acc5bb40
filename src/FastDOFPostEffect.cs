/*
 * Blurs the camera image behind a target's skinned meshes while keeping those meshes sharp. On
 * enable it records a command buffer once: it copies the camera image, downsamples it to half
 * size, blurs it with two horizontal-then-vertical passes, writes it back and redraws the target's
 * renderers on top. The target's own renderers are then switched off so they show only through
 * that redraw. OnDisable detaches the buffer and switches them back on, so the next enable
 * rebuilds it. The component needs a Camera on the same GameObject.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class FastDOFPostEffect : MonoBehaviour {
    public Material mat;
    public CommandBuffer buffer;
    public Transform target;
    [Range(0.1f, 3.0f)]
    public float blurSize = 1.0f;
    void OnEnable()
    {
        var shader = Shader.Find("Hidden/SeparableBlur");
        mat = new Material(shader);

        if (target != null)
        {
            var renderers = target.GetComponentsInChildren<SkinnedMeshRenderer>();
            // The buffer is recorded only when it is null, and blurSize is baked in at that
            // moment, so later blurSize edits take effect only after a disable and re-enable.
            if (buffer == null)
            {
                buffer = new CommandBuffer();
                var screenRT = Shader.PropertyToID("_ScreenRT");
                // In GetTemporaryRT, -1 means the camera's full pixel size and -2 means half, so
                // the blit into temp1RT below downsamples.
                buffer.GetTemporaryRT(screenRT, -1, -1, 0, FilterMode.Bilinear);
                buffer.Blit(BuiltinRenderTextureType.CameraTarget, screenRT);
                var temp1RT = Shader.PropertyToID("_Temp1RT");
                var temp2RT = Shader.PropertyToID("_Temp2RT");
                buffer.GetTemporaryRT(temp1RT, -2, -2, 0, FilterMode.Bilinear);
                buffer.GetTemporaryRT(temp2RT, -2, -2, 0, FilterMode.Bilinear);
                //降采样
                buffer.Blit(screenRT, temp1RT);

                // The full-size copy is no longer read after the downsample, so it is released
                // early.
                buffer.ReleaseTemporaryRT(screenRT);
                //后面的操作就是常规的两步高斯模糊
                buffer.SetGlobalFloat("_BlurSize", blurSize);
                // The offsets (1,0) and then (0,1) make one horizontal and one vertical pass;
                // ping-ponging between the two targets leaves each round's result in temp1RT.
                var offsets1 = new Vector4(1, 0, 0, 0);
                buffer.SetGlobalVector("offsets", offsets1);
                buffer.Blit(temp1RT, temp2RT, mat);
                var offsets2 = new Vector4(0, 1, 0, 0);
                buffer.SetGlobalVector("offsets", offsets2);
                buffer.Blit(temp2RT, temp1RT, mat);
                //迭代两次更模糊
                var offsets3 = new Vector4(1, 0, 0, 0);
                buffer.SetGlobalVector("offsets", offsets3);
                buffer.Blit(temp1RT, temp2RT, mat);
                var offsets4 = new Vector4(0, 1, 0, 0);
                buffer.SetGlobalVector("offsets", offsets4);
                buffer.Blit(temp2RT, temp1RT, mat);
                // Blitting the half-size result back onto the camera target scales it up again.
                buffer.Blit(temp1RT, BuiltinRenderTextureType.CameraTarget);

                buffer.ReleaseTemporaryRT(temp1RT);
                buffer.ReleaseTemporaryRT(temp2RT);

                // Drawn after the blur with sharedMaterial, submesh 0 and pass 0, these meshes
                // stay sharp over the blurred image.
                foreach (var render in renderers)
                {
                    //重绘物体进行剔除
                    buffer.DrawRenderer(render, render.sharedMaterial, 0, 0);
                }
                //在透明物体渲染完成后执行
                GetComponent<Camera>().AddCommandBuffer(CameraEvent.AfterForwardAlpha, buffer);
            }
            // This runs on every enable, including when the buffer already exists.
            foreach (var render in renderers)
            {
                //禁用Renderer防止渲染两次
                render.enabled = false;
            }
        }
    }

    void OnDisable()
    {
        if (buffer != null)
        {
            // Only this effect's buffer leaves the camera; other effects keep theirs.
            GetComponent<Camera>().RemoveCommandBuffer(CameraEvent.AfterForwardAlpha, buffer);
            buffer.Clear();
            buffer = null;
        }
        if (target != null)
        {
            // The target's renderers draw themselves again once the redraw stops.
            foreach (var render in target.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                render.enabled = true;
            }
        }
    }
}
