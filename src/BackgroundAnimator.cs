/*
 * Drives the background sprite behind the game. It loads a sprite from Resources, scales it to
 * cover the camera view, fades it in and sets HUD text colors to suit a light or dark background.
 * It can also run DOTween move, rotate, scale and color animations. setBackground is the entry
 * point: it parses "type=value" commands, zeroes the sprite's alpha and starts animations or
 * background loads through a coroutine that waits 0.1 s. The move and rotate loops carry string
 * ids so they are not started twice and can be stopped by id, and chosen background names and
 * colors are written back to Settings.
 */
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BackgroundAnimator : MonoBehaviour {

    #region "Controls to show and Keep"

    [Header("Animation Settings")]

    //scale ::::
    public bool useScaleAnimation = true;
    /// <summary>
    /// Seconds for the one-shot scale tween; the int value is passed on as a float duration.
    /// </summary>
    public int scaleAnimationDuration = 5;
    public int scaleAnimationDelayBetween = 0;

    //color ::::
    public bool useColorAnimation = true;
    public int colorAnimationDuration = 3;
    public int colorAnimationDelayBetween = 5;

    //rotate ::::
    public bool useRotateAnimation = true;
    /// <summary>
    /// Despite the name this is the duration in seconds of one full turn, so a larger value rotates
    /// more slowly.
    /// </summary>
    public float rotateAnimationSpeed = 3;

    //move ::::
    public bool useMoveAnimation = true;
    /// <summary>
    /// Seconds for one trip around the eight-point path in doMoveAnimation.
    /// </summary>
    public float moveAnimationDuration = 6;
    public float moveAnimationDelayBetween = 0.5f;
    public Camera mainCamera;

    #endregion

    //holders of animation speeds & other things not shown in inspector
    private string currentBGGFilename;
    private Transform myBGTransform;

    #region "Basic Actions"

    /// <summary>
    /// The sprite starts invisible; loadBGIfNotLoaded fades its alpha back to 1.
    /// </summary>
    void Start() {
        Color tempCol = gameObject.GetComponent<SpriteRenderer>().color;
        tempCol.a = 0;
        gameObject.GetComponent<SpriteRenderer>().color = tempCol;
    }

    /// <summary>
    /// Awake caches the transform before Start and before any tween method reads it.
    /// </summary>
    void Awake() {
        myBGTransform = gameObject.transform;
    }

    #endregion

    #region "Move"

    public void doNewMoveAnimation() {
        doMoveAnimation(moveAnimationDuration, moveAnimationDelayBetween);
    }

    //"does" the movement
    private void doMoveAnimation(float duration, float delayed) {

        // The eight points trace a closed loop around (0, 3), reaching 0.5 to each side and 0.5
        // above and below, and ending at (0, 2.5).
        Vector3[] pathmove = new Vector3[8];
        pathmove[0] = new Vector3(-0.35f, 2.65f, 0);
        pathmove[1] = new Vector3(-0.5f, 3, 0);
        pathmove[2] = new Vector3(-0.35f, 3.35f, 0);
        pathmove[3] = new Vector3(0, 3.5f, 0);
        pathmove[4] = new Vector3(0.35f, 3.35f, 0);
        pathmove[5] = new Vector3(0.5f, 3, 0);
        pathmove[6] = new Vector3(0.35f, 2.65f, 0);
        pathmove[7] = new Vector3(0, 2.5f, 0);

        // The id check keeps repeated move commands from stacking a second endless loop.
        if (!DOTween.IsTweening("tweenBGMove")) {
            // SetOptions(true) closes the path so each loop flows back into its start;
            // SetLoops(-1) repeats until the tween is killed by its id.
            var tween = myBGTransform.DOPath(pathmove, duration, DG.Tweening.PathType.CatmullRom, PathMode.Full3D, 10, null).SetId("tweenBGMove")
                .SetLoops(-1)
                .SetOptions(true)
                .SetDelay(delayed)
                .SetEase(Ease.InOutQuart);
        }
    }

    #endregion

    #region "Rotate"

    public void doNewRotateAnimation() {
        doRotateAnimation(rotateAnimationSpeed);
    }

    //"does" the rotation
    private void doRotateAnimation(float rotationSpeed) {
        if (!DOTween.IsTweening("tweenBGRotate")) {
            // FastBeyond360 makes the -360 degree z turn run in full instead of being read as no
            // change; a negative angle turns clockwise.
            var tween = gameObject.transform.DORotate(new Vector3(0f, 0f, -360f), rotationSpeed, RotateMode.FastBeyond360).SetId("tweenBGRotate")
                .SetLoops(-1)
                .SetEase(Ease.Linear);
        }
    }

    #endregion

    #region "Scale"

    //"does" the scale
    private void doScaleAnimation(float duration, float delayed) {
        // A single tween to 0.9 scale with no id or loop, so stopTweensByType can stop it only
        // with "all".
        gameObject.transform.DOScale(new Vector3(0.9f, 0.9f, 0f), duration)
            .SetDelay(delayed)
            .SetEase(Ease.InOutQuart);
    }

    public void doNewScaleAnimation() {
        doScaleAnimation(scaleAnimationDuration, scaleAnimationDelayBetween);
    }

    #endregion

    #region "Color"

    /// <summary>
    /// "cartoon" backgrounds get the dark text color meant for light backgrounds; any other name
    /// gets light text. The Text cast in the loop holds because every caller passes
    /// GetComponentsInChildren&lt;Text&gt;.
    /// </summary>
    private void changeColor(string bgType, Component[] textLabels) {
        foreach (Text t in textLabels) {
            if (bgType == "cartoon") {
                t.color = Constants.colorForLightBG;
            } else {
                t.color = Constants.colorForDarkBG;
            }
        }
    }

    /// <summary>
    /// Each of the three HUD groups is found by tag and skipped if it is absent, so any subset of
    /// them may be present.
    /// </summary>
    private void setTextColor(string bgType) {

        GameObject labelHolder = GameObject.FindWithTag("GUI HUD Top");
        GameObject labelHolderWheels = GameObject.FindWithTag("GUI HUD Wheel");
        GameObject labelHolderContinue = GameObject.FindWithTag("GUI Continue Text");

        if (labelHolder != null) {

            Component[] textLabels = labelHolder.GetComponentsInChildren<Text>();
            changeColor(bgType, textLabels);
        }

        Component[] textLabelsWheel;
        if (labelHolderWheels != null) {

            textLabelsWheel = labelHolderWheels.GetComponentsInChildren<Text>();
            changeColor(bgType, textLabelsWheel);
        }

        Component[] textLabelsContinue;
        if (labelHolderContinue != null) {
            textLabelsContinue = labelHolderContinue.GetComponentsInChildren<Text>();

            if (textLabelsContinue.Length > 0) {
                changeColor(bgType, textLabelsContinue);
            }
        }

    }

    //does a random color change animation
    public void doNewColorAnimation() {
        // Picks a random RGB color with full alpha; each call runs one tween and does not loop.
        doColorAnimation(new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), 1), colorAnimationDuration, colorAnimationDelayBetween);
    }

    //"does" the color tween
    private void doColorAnimation(Color targetColor, float duration, float delayed) {
        // Tweens the material color of a UI Image on this object, not the SpriteRenderer color.
        Image bgImage = gameObject.GetComponent<UnityEngine.UI.Image>();
        bgImage.material.DOColor(targetColor, duration)
            .SetDelay(delayed)
            .SetEase(Ease.InSine);
    }

    #endregion

    #region "Background Loading"

    /// <summary>
    /// Runs after setBackground's delay for any image value that is not an animation keyword.
    /// Settings.backgroundUsed and text colors change only when the name differs from
    /// currentBGGFilename, but the sprite load, fade-in and pivot step run on every call.
    /// </summary>
    private void loadBGIfNotLoaded(string bgFN) {
        if (currentBGGFilename != bgFN) {
            // "Geometric" maps to a numbered background: Settings.lastGeometricFileName is clamped
            // so that 0 or anything above 18 becomes 1, so 19 loads "1" and 7 loads "7".
            if (bgFN == "Geometric") {

                int geomFile = Settings.lastGeometricFileName;

                if (geomFile == 0) {
                    geomFile = 1;
                } else if (geomFile > 18) {
                    geomFile = 1;
                }

                bgFN = geomFile.ToString();
                // Stores the clamped number so Settings stays within the loaded range.
                Settings.lastGeometricFileName = int.Parse(bgFN);
            }
            Settings.backgroundUsed = bgFN;
            setTextColor(bgFN);
        }

        // For "solid" the sprite is cleared and nothing is drawn, so the camera background shows
        // through.
        if (bgFN.ToLower() != "solid") {
            RescaleBGForResolution(true, bgFN.ToLower());
            // For Geometric this stores the number, not "Geometric", so the next "Geometric"
            // request counts as a change and runs the numbering step again.
            currentBGGFilename = Settings.backgroundUsed;
        } else {
            SpriteRenderer bgImage = gameObject.GetComponent<SpriteRenderer>();
            bgImage.sprite = null;
        }

        var sprRend = gameObject.GetComponent<SpriteRenderer>();
        sprRend.DOFade(1, 0.3f);

        setBackgroundPivotToWheelCenter();
    }

    /// <summary>
    /// width and height are the scale factors needed to fill the orthographic view across and down;
    /// the larger one wins so the sprite covers both. With orthographicSize 5 the view is 10 units
    /// high and about 17.78 wide at 1920x1080; a 10 by 10 unit sprite gives width 1.778 and height
    /// 1.0, so scale 1.778, times 1.17 gives about 2.08.
    /// </summary>
    public void RescaleBGForResolution(bool reloadBg = true, string whattoopen = "") {
        if (whattoopen.ToLower() == "solid") {
            return;
        }
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();

        // With reloadBg false the current sprite is kept unless none is assigned, so the sprite
        // can be rescaled without loading it again.
        if (reloadBg || sprite.sprite == null) {
            sprite.sprite = Resources.Load("Backgrounds/" + Settings.backgroundUsed, typeof(Sprite)) as Sprite;
        }

        float fWorldHeight = Camera.main.orthographicSize * 2.0f;
        float width = fWorldHeight / Screen.height * Screen.width / sprite.sprite.bounds.size.x;
        float height = fWorldHeight / sprite.sprite.bounds.size.y;

        float scale = 0;
        if (width > height) {
            scale = width;
        } else {
            scale = height;
        }

        // The Lollipop sprite keeps whatever scale it already has.
        if (sprite.sprite.name.ToLower() != "lollipop") {
            gameObject.transform.localScale = new Vector3(scale * 1.17f, scale * 1.17f, 1);
        }
    }

    /// <summary>
    /// GetComponent returns this same component; only the flags are cleared, and running tweens
    /// carry on.
    /// </summary>
    private void turnOffAllBGAnimations() {

        BackgroundAnimator bg = gameObject.GetComponent<BackgroundAnimator>();

        bg.useColorAnimation = false;
        bg.useMoveAnimation = false;
        bg.useRotateAnimation = false;
        bg.useScaleAnimation = false;
    }

    /// <summary>
    /// Alpha is zeroed first so the sprite is hidden while tweens reset. Rewinding before killing
    /// puts the transform back where the tween started. A named id also clears the Lollipop initial
    /// move. "all" affects only tweens on this transform, not the material color tween, which
    /// targets the material.
    /// </summary>
    private void stopTweensByType(string TweenType) {
        Color tempCol = gameObject.GetComponent<SpriteRenderer>().color;
        tempCol.a = 0;
        gameObject.GetComponent<SpriteRenderer>().color = tempCol;

        if (TweenType != "all") {
            DOTween.Rewind("lollipopInitialMoveTween", false);
            DOTween.Kill("lollipopInitialMoveTween", false);
            DOTween.Rewind(TweenType, false);
            DOTween.Kill(TweenType, false);
        } else {
            gameObject.transform.DORewind(false);
            gameObject.transform.DOKill(false);
        }
    }

    /// <summary>
    /// Only the Lollipop background gets a 1 s move to the world origin; SetAutoKill(false) keeps
    /// the finished tween alive so stopTweensByType can still rewind it.
    /// </summary>
    private void setBackgroundPivotToWheelCenter() {

        if (Settings.backgroundUsed == "Lollipop") {

            Tween initialMove = gameObject.transform.DOMove(new Vector3(0, 0, 0), 1, false)
                .SetId("lollipopInitialMoveTween")
                .SetAutoKill(false);
        }
    }

    /// <summary>
    /// Any animType other than the three animation keywords is treated as a background name to
    /// load.
    /// </summary>
    private IEnumerator waitAndStartAnimation(float waitFor, string animType) {
        yield return new WaitForSeconds(waitFor);
        switch (animType) {
            case "move": doNewMoveAnimation(); break;
            case "rotate": doNewRotateAnimation(); break;
            case "scale": doNewScaleAnimation(); break;
            default: loadBGIfNotLoaded(animType); break;
        }
    }

    /// <summary>
    /// Commands have the form "type=value", such as "image=move", "color=red" or "setscale=1.5". A
    /// command with no '=' throws an IndexOutOfRangeException at the Split index.
    /// </summary>
    public void setBackground(string command) {
        
        // Hides the sprite. Only loadBGIfNotLoaded's fade-in or a color command, which sets alpha
        // with its color, makes it visible again.
        Color tempCol = gameObject.GetComponent<SpriteRenderer>().color;
        tempCol.a = 0;
        gameObject.GetComponent<SpriteRenderer>().color = tempCol;

        SpriteRenderer bgSprite = gameObject.GetComponent<SpriteRenderer>();
        BackgroundAnimator bgAnimator = gameObject.GetComponent<BackgroundAnimator>();

        string comType = command.Split('=')[0];
        string comValue = command.Split('=')[1];

        if (comType == "image") {

            if (comValue == "offanims") {
                turnOffAllBGAnimations();
                stopTweensByType("all");
            } else if (comValue == "move") {
                // Move and rotate exclude each other: starting one kills the other's loop by id.
                // Scale stops neither of them.
                turnOffAllBGAnimations();
                stopTweensByType("tweenBGRotate");

                bgAnimator.useMoveAnimation = true;
                StartCoroutine(waitAndStartAnimation(0.1f, "move"));

            } else if (comValue == "rotate") {
                turnOffAllBGAnimations();
                stopTweensByType("tweenBGMove");

                bgAnimator.useRotateAnimation = true;
                StartCoroutine(waitAndStartAnimation(0.1f, "rotate"));

            } else if (comValue == "scale") {
                turnOffAllBGAnimations();

                bgAnimator.useScaleAnimation = true;
                StartCoroutine(waitAndStartAnimation(0.1f, "scale"));
            } else {
                // Any other image value is a background name, loaded after the delay.
                StartCoroutine(waitAndStartAnimation(0.1f, comValue));
            }
        } else if (comType == "rgbacolor") {
            //rgba=190,20,20,77   =   (r,g,b,alpha)
            string colors = comValue;
            bgSprite.color = SwirlyUtils.StringToColor(colors);
        } else if (comType == "cambgcolor") {
            //cambgcolor=190,20,20,77   =   (r,g,b,alpha)
            string colors = comValue;
            mainCamera.backgroundColor = SwirlyUtils.StringToColor(colors);
        } else if (comType == "setbgsound") {
            if (comValue == "Summertime") {
            }
        } else if (comType == "setscale") {
            // One parsed value sets x, y and z alike; InvariantCulture makes "1.5" parse the same
            // in every locale.
            bgAnimator.transform.localScale = new Vector3(float.Parse(comValue, CultureInfo.InvariantCulture), 
                                                            float.Parse(comValue, CultureInfo.InvariantCulture), 
                                                            float.Parse(comValue, CultureInfo.InvariantCulture));
        }

        // A separate if, not part of the chain above, so "color" commands are handled here.
        if (comType == "color") {
            switch (comValue) {
                case "random":
                    bgSprite.color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), 1);
                    Settings.freePlaySolidColor = bgSprite.color; //so when we go back to free play, the color remains the same
                    break;
                case "light":
                case "reset":
                    bgSprite.color = new Color32(255, 255, 255, 255);
                    break;
                case "dark":
                    bgSprite.color = new Color32(128, 128, 128, 255);
                    break;
                case "red":
                    bgSprite.color = new Color32(255, 0, 0, 255);
                    break;
                case "violet":
                    bgSprite.color = new Color32(248, 7, 211, 255);
                    break;
                case "blue":
                    bgSprite.color = new Color32(0, 0, 255, 255);
                    break;
                // Toggles the color animation. Turning it on resets the sprite to white and starts
                // one random material tween; turning it off stops transform tweens and copies the
                // material color onto the sprite.
                case "anim":
                    //animate background color
                    bgAnimator.useColorAnimation = !bgAnimator.useColorAnimation;
                    if (bgAnimator.useColorAnimation) {
                        bgSprite.color = new Color32(255, 255, 255, 255);
                        bgAnimator.doNewColorAnimation();
                    } else {
                        stopTweensByType("all");
                        bgSprite.color = bgSprite.GetComponent<Renderer>().material.color;
                    }
                    break;
                default:
                    bgSprite.color = SwirlyUtils.StringToColor(comValue);
                    break;
            }
            // Every color command, the toggle included, stores the resulting sprite color in
            // Settings.
            Settings.backgroundUsedColor = bgSprite.color;
        }
    }
    #endregion
}
