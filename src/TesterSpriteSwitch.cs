/*
 * Swaps sprites on a main and a card SpriteRenderer and calls CreateUV2 on each renderer's
 * SetUV2ForSprite after every swap. OnEnable records the sprites present at that moment as
 * defaults, which ResetSprites puts back.
 */
using DorlaRia.API;
using UnityEngine;

public class TesterSpriteSwitch : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer spriteRendererCard;

    private Sprite defaultSprite;
    public Sprite newSprite;
    public Sprite newUnlockedSprite;
    public Sprite upgradeSprite;

    private Sprite defaultCard;
    public Sprite newCardSprite;

    private SetUV2ForSprite uvScriptSprite;
    private SetUV2ForSprite uvScriptCard;
    
    void OnEnable () {
        if (spriteRenderer != null){
            defaultSprite = spriteRenderer.sprite;
            uvScriptSprite = spriteRenderer.GetComponent<SetUV2ForSprite>();
        }

        if (spriteRendererCard != null){
            defaultCard = spriteRendererCard.sprite;
            uvScriptCard = spriteRendererCard.GetComponent<SetUV2ForSprite>();
        }
    }

    /// <summary>
    /// The renderer must be assigned before OnEnable runs, since the SetUV2ForSprite reference is
    /// only taken there.
    /// </summary>
    public void SwitchSprite() {
        spriteRenderer.sprite = newSprite;
        uvScriptSprite.CreateUV2();
    }

    private void SwitchSpriteUpgrade() {
        spriteRenderer.sprite = upgradeSprite;
        uvScriptSprite.CreateUV2();
    }

    private void SwitchSpriteUnlocked() {
        spriteRenderer.sprite = newUnlockedSprite;
        uvScriptSprite.CreateUV2();
    }

    public void SwitchCard(){
        spriteRendererCard.sprite = newCardSprite;
        uvScriptCard.CreateUV2();
    }

    private void ResetSprites() {

        if (spriteRenderer != null){
            spriteRenderer.sprite = defaultSprite;
            uvScriptSprite.CreateUV2();
        }
        if (spriteRendererCard != null){
            uvScriptCard.CreateUV2();
            spriteRendererCard.sprite = defaultCard;
        }
    }
       
}
