/*
 * Draws a conveyor belt by scrolling its material's texture each frame at velocity times a
 * per-level factor. BeltEngine drives it through the Mechanism overrides: setVelocity stores the
 * speed, setOffset reads the engine's belt level into the factor, Drive scrolls every Update, and
 * changeState swaps in the accelerate material.
 */
using UnityEngine;


public class Belt : Mechanism
{
    protected Renderer beltRenderer;
    public Material nomalMaterial;
    public Material accelerateMaterial;
    private float offsetDir = -3.5f;
    private float textureSpeed = 1.0f;

    void Awake()
    {
        beltRenderer = GetComponent<Renderer>();

        beltRenderer.material = nomalMaterial;

        getEngine();
    }

	public override void Drive()
	{
		textureSpeed = velocity*offsetDir;
		// The 6.8 cap bounds only positive rates; negative ones pass unchanged. Example: velocity
		// -0.5 with the factor at 1.64 gives -0.82 per second.
		textureSpeed = textureSpeed>6.8f?6.8f:textureSpeed;
		// Using renderer.material gives this belt its own material instance, so scrolling its
		// offset does not move other objects that share the asset.
		beltRenderer.material.mainTextureOffset += new Vector2(textureSpeed * Time.deltaTime, 0);
	}

	public override void setVelocity(float v)
	{
        velocity = v;
        if (velocity == 0)
        {
            Debug.Log(">>>>>>");
        }
    }

    public override void setOffset()
    {
        if (engine != null)
        {
            int lv = engine.getInfo().beltLv;
            if (lv <= 2)
            {
                offsetDir = 1.4f;
            }
            else if (lv <= 38)
            {
                // Level 10 gives 1.4 + 10 × 0.024 = 1.64 and level 38 gives 2.312. Levels up to 2
                // use 1.4, and levels above 38 use 2.16.
                offsetDir = 1.4f + lv * 0.024f;
            }
            else
            {
                offsetDir = 2.1599998f;
            }
        }
    }

    public override void changeState(int state)
    {
        if (state == 1)
        {
            beltRenderer.material = accelerateMaterial;
        }
        else
        {
            beltRenderer.material = nomalMaterial;
        }
    }
}
