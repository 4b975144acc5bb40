/*
 * This plays a one-shot unlock animation that shows an emoji sprite, then destroys its own object
 * 2.3 seconds later. Calling init starts the whole sequence.
 */
using CommonWorkFlow;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 解锁新皮带动画
/// </summary>
public class OpenNewBeltEffectUI : MonoBehaviour
{
	public Animation ani;
	public Image creamImg;

    private void Start()
    {
        
    }

    public void init(int id)
    {
		// Ids above 40 fall back to prefab 28, so id 45 loads emoji28_2. The sprite name on that
		// prefab then picks the matching sprite from the atlas.
		Transform creTrans = Resources.Load<Transform>("Prefabs/emoji/emoji" + (id <= 40 ? id : 28) + "_2");
		creamImg.sprite = PPTextureManage.getInstance().LoadAtlasSprite("emojiTexGroup", creTrans.GetComponent<SpriteRenderer>().sprite.name);
		ani.Play();
		Invoke("OnDestroyDelay", 2.3f);
	}

	private void OnDestroyDelay()
	{
		Destroy(gameObject);
	}
}
