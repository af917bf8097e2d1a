/*
 * Shows a free-play item button as locked or unlocked and runs its purchase flow. On start it
 * reads the button's own name as the item key and looks for a child image named "Locked", then
 * sets the button state from Settings. unlockItem opens a yes/no modal with the item's price. A
 * YES answer passes the item name on to the store purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreePlayLockedItems : MonoBehaviour
{
    public GameControllerScript gameController;
    Button currentButton;
    string currentItem;
    Image currentLocked;
    public bool isBackground;

    // Start is called before the first frame update
    void Start()
    {
        currentButton = GetComponent<Button>();
        currentItem = currentButton.name;

        // If no child is named "Locked", currentLocked stays null and setSingleButton skips the
        // icon; with several, the last match wins.
        foreach (var tmp in this.GetComponentsInChildren<Image>())
        {
            if (tmp.name == "Locked")
                currentLocked = tmp;
        }
        setUpButton();
    }
    public void unlockItem(Object thisButton)
    {
        GameObject thisObject=null;

        if(thisButton!=null)
        {
            // The argument must be a GameObject; any other Object type makes this cast throw.
            thisObject =(GameObject) thisButton;
        }


        if(thisObject!=null)
            gameController.modalDialog.ShowModalYesNo("UNLOCK_ITEM", ModalButtonsType.YESNO, string.Format(Translator.Get("CODE.MODALINFO.LOCKEDITEM"), Settings.getItemPrice(thisObject.name,isBackground)), ModalResult,thisObject.name);
    }
    public void ModalResult(string id, string btn, string param = "")
    {
        // The else belongs to the inner if, so any answer but YES closes the modal, while a YES
        // with an empty param leaves it open.
        if (id == "UNLOCK_ITEM")
            if (btn == "YES")
            {
                if(param!="")
                {
                    unlocktheItem(param);
                }
            }
            else
                gameController.modalDialog.CloseModalYesNo();
    }
    internal void unlocktheItem(string itemName)
    {
        // The modal closes and the button refreshes only when the purchase returns true.
        if(gameController.StoreController.GetComponent<StoreController>().buyFreePlayFromOutside(itemName, isBackground, currentButton.transform))
        {

            gameController.modalDialog.CloseModalYesNo();
            setUpButton();


        }
    }
    void unlockAnimation()
    {
        // The effect spawns 0.7 units left of the lock icon.
        GameObject particleObj = (GameObject)Instantiate(gameController.prefabUnlockItem, new Vector3(currentLocked.transform.position.x - .7f, currentLocked.transform.position.y, currentLocked.transform.position.z), currentLocked.transform.transform.rotation);
        particleObj.GetComponent<ParticleSystem>().startSize += 0.7f;
        gameController.playAudio("game", "unlock_explosion",1);
        particleObj.GetComponent<ParticleSystem>().Play();
    }
    void setUpButton()
    {
        setSingleButton(currentItem, Settings.isFreePlayItemUnlocked(currentItem, isBackground));

    }
    void setSingleButton(string imageFileName,bool isUnlocked)
    {
        // Unlocked items become clickable and hide their lock icon; locked ones do the opposite.
        currentButton.interactable = isUnlocked;
        if (currentLocked != null)
            currentLocked.enabled = !isUnlocked;
    }

}
