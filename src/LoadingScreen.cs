/*
 * Full-screen loading transition run as a timed state machine from Update. CloseScreen starts it
 * and stores two callbacks. The screen then steps through Close, Process and Open, and HideScreen
 * ends it. Close and Open each last their animation length plus 0.1 seconds, and Process lasts 0.5
 * seconds. The loading callback runs once at Process, and the end callback runs once at the end.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public enum LoadingScreenType
    {
        Nomal,
    }

    /// <summary>
    /// Declaration order is the step order: NextStep advances by adding 1, so a new step must be
    /// placed where it should run.
    /// </summary>
    public enum LoadingProcessStep
    {
        Hide,
        Close,
        Process,
        Open,
    }

    public delegate void LoadingProcess();

    public Transform frontImgTransform;
    public Transform backImgTransform;

    public Animation loadingAnimation;
    private float m_stepTimer;
    private float m_stepTime;

    public LoadingScreenType currentType { get; private set; }
    public LoadingProcessStep currentStep { get; private set; }
    public LoadingProcessStep nextStep { get; private set; }
    public bool isShowLoadingScreen { get; private set; }

    private LoadingProcess m_loadingProcess;
    private LoadingProcess m_endProcess;

    public UICamera noneEventUICamera;

    void Awake()
    {
        currentType = LoadingScreenType.Nomal;
    }

    void Update()
    {
        _UpdateLoadingScreen();
    }

    private void _UpdateLoadingScreen()
    {
        if (isShowLoadingScreen)
        {
            m_stepTimer += Time.deltaTime;
            switch (currentType)
            {
                case LoadingScreenType.Nomal:
                    _UpdateNomalLoadingScreen();
                    break;
                default:
                    break;
            }
            // A step ends only after its time has passed and while SceneManager reports no level
            // load, so a slow load holds the screen on its current step.
            if (m_stepTimer > m_stepTime && !SceneManager.Instance.isLoadLevel)
            {
                NextStep();
            }
        }
    }

    private void _UpdateNomalLoadingScreen()
    {
        // A step is entered once, on the first frame after nextStep changes, and entering it
        // restarts the step timer.
        if (currentStep != nextStep)
        {
            currentStep = nextStep;
            m_stepTimer = 0;
            switch (currentStep)
            {
                case LoadingProcessStep.Close:
                    loadingAnimation.Play("LoadIngScreenClose_0");
                    // Gives the clip 0.1 seconds past its length before the step can end.
                    m_stepTime = loadingAnimation.GetClip("LoadIngScreenClose_0").length+0.1f;
                    break;
                case LoadingProcessStep.Process:
                    procress();
                    m_stepTime = 0.5f;
                    break;
                case LoadingProcessStep.Open:
                    loadingAnimation.Play("LoadIngScreenOpen_0");
                    m_stepTime = loadingAnimation.GetClip("LoadIngScreenOpen_0").length + 0.1f;
                    break;
            }
        }
    }

    public void NextStep()
    {
        // After Open the sequence ends instead of advancing.
        if (currentStep == LoadingProcessStep.Open)
        {
            HideScreen();
        }
        else
        {
            nextStep = currentStep + 1;
        }
    }

    public void CloseScreen(LoadingScreenType screenType = LoadingScreenType.Nomal, LoadingProcess loadingProcess = null, LoadingProcess endProcess = null)
    {
        // A call made while the screen is already running is ignored, along with its callbacks.
        if (isShowLoadingScreen)
        {
            return;
        }
        isShowLoadingScreen = true;
        currentType = screenType;
        m_loadingProcess = loadingProcess;
        m_endProcess = endProcess;
        nextStep = LoadingProcessStep.Close;
    }

    public void procress()
    {
        if (m_loadingProcess != null)
        {
            m_loadingProcess();
        }
        // Cleared so that a later Process step without a new CloseScreen runs nothing.
        m_loadingProcess = null;
    }
    public void HideScreen()
    {
        isShowLoadingScreen = false;
        if (m_endProcess != null)
        {
            m_endProcess();
            m_endProcess = null;
        }
        currentStep = LoadingProcessStep.Hide;
        // Both images are parked far off-screen at y 9999.
        frontImgTransform.localPosition = new Vector3(0, 9999, 0);
        backImgTransform.localPosition = new Vector3(0, 9999, 0);
       
    }

    public void PlaySound()
    {
        SoundManager.instance.PlaySound(SoundManager.SoundType.effect, SoundManager.effectSoundName.door.ToString());
    }
}
