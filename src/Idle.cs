/*
 * Watches for inactivity while the user is logged in and, after an hour, shows a popup that logs
 * them out and returns to the splash scene. Update counts seconds since the last touch and sets
 * tripPopUp once ALLOWED_IDLE_TIME is exceeded. OnApplicationFocus records when focus was lost and
 * flags when it comes back. EndGUI checks both flags on every GUI pass and keeps calling
 * DisplayInactivePopUp while either applies. Dismissing the popup resets the state, builds a bare
 * camera, destroys the existing objects and loads the splash scene.
 */
using UnityEngine;
using System;

public class Idle : MenuScreen
{
    private bool focusRegained = false;
    private bool tripPopUp = false;

    /// <summary>
    /// Touch-free time in seconds, one hour, before the idle logout popup trips.
    /// </summary>
    private const float ALLOWED_IDLE_TIME = 3600.0f;

    private bool showDays = false,
                 showHours = false;

    private float focusedIdleTime = 0;
    private DateTime timeLostFocus;
    private DateTime prevClickTime;

    private bool prevFocus = true;
    private bool refreshObjects = false;
    

    void Start()
    {
        Init();
    }

    //Process keyboard / touch inputs
    void Update()
    {
        if(MCP.loginSuccess)
        {
            // Only touches reset this timer; mouse and keyboard input are not checked.
            focusedIdleTime += Time.deltaTime;

            if (Input.touchCount > 0)
            {
                focusedIdleTime = 0f;
                prevClickTime = DateTime.UtcNow;
            }

            if(focusedIdleTime > ALLOWED_IDLE_TIME)
            {
                tripPopUp = true;
            }
        }
    }

    private bool HourPassed()
    {
        // Hours is only the 0–23 hour part of the span, so the Days test is also needed: a gap of
        // exactly one day has Hours 0 and Days 1.
        TimeSpan diff = new TimeSpan(DateTime.UtcNow.Ticks - timeLostFocus.Ticks);

        if(diff.Hours >= 1)
        {
            return true;
        }

        else if( diff.Days > 0)
        {
            return true;
        }

        else
        {
            return false;
        }
    }

    private bool DifferentDay()
    {
        // Compares only the day-of-month numbers, measured from the last touch when the idle popup
        // tripped and from when focus was lost otherwise. Example: the 3rd against the 4th gives
        // 1, so it returns true.
        int day;

        if(tripPopUp)
        {
            day = DateTime.UtcNow.Day - prevClickTime.Day;
        }
        else
        {
            day = DateTime.UtcNow.Day - timeLostFocus.Day;
        }

        if (day != 0)
        {
            return true;
        }

        else
        {
            return false;
        }
    }

    private int GetNumberOfHours()
    {
        TimeSpan diff = new TimeSpan(DateTime.UtcNow.Ticks - timeLostFocus.Ticks);

        int hours = diff.Hours;

        return hours;
    }

    private int GetNumberOfDays()
    {
        TimeSpan diff = new TimeSpan(DateTime.UtcNow.Ticks - timeLostFocus.Ticks);

        int days = diff.Days;

        return days;
    }

    private string GetInactiveText()
    {
        string inactiveText = "You have been inactive for ";
        string hourText = string.Empty;
        string dayText = string.Empty;

        // Example: a gap of 1 day 3 hours gives "You have been inactive for 1 days and 3 hours."
        // showHours is set only after the hour text is built, so it affects later calls.
        int hours = GetNumberOfHours();

        if (showHours || hours > 0)
        {
            hourText += GetNumberOfHours().ToString() + " hours.";
        }

        int days = GetNumberOfDays();
        if (showDays || days > 0)
        {
            dayText += (days).ToString() + " days and ";
            showHours = true;
        }

        return inactiveText + dayText + hourText;
    }

    private void DisplayInactivePopUp()
    {
        // Collected on every call, before the replacement camera is created below, so that camera
        // is not among the objects destroyed on dismissal.
        GameObject[] gameObjects = GameObject.FindObjectsOfType<GameObject>();

        string message;

        if(tripPopUp)
        {
              message = "You have been logged out for being idle.";
        }
        else
        {
            message = GetInactiveText();
        }

        // refreshObjects limits the deactivate-and-reactivate cycle to the first call while the
        // popup is up; it is cleared again when the popup is dismissed.
        if (!refreshObjects)
        {
            foreach (GameObject gObject in gameObjects)
            {
                gObject.SetActive(false);
                gObject.SetActive(true);

                refreshObjects = true;
            }
        }
            

            // When DoPopUpBox returns true, the state reset, the loginSuccess clear and the scene
            // load all run once, and the method returns.
            if (DoPopUpBox("Inactive", message, PopUpType.largeNotification))
            {
                focusRegained = false;
                focusedIdleTime = 0;
                tripPopUp = false;
                MCP.loginSuccess = false;

                GameObject cameraObj = new GameObject();

                cameraObj.AddComponent<Camera>();

                cameraObj.AddComponent<Light>();
                cameraObj.GetComponent<Light>().type = LightType.Directional;
                cameraObj.GetComponent<Light>().intensity = 1f;

                cameraObj.GetComponent<Camera>().orthographic = true;
                cameraObj.GetComponent<Camera>().tag = "MainCamera";
                cameraObj.GetComponent<Camera>().transform.position = new Vector3(0, 0, -10);

                cameraObj.AddComponent<BackgroundPlane>();

                foreach (GameObject gObject in gameObjects)
                {
                    GameObject.Destroy(gObject);
                }
                refreshObjects = false;
                HideAllAvatars();

                Application.LoadLevel(MCP.isJunior ? "SplashScreen_Jr" : "Splash_Screen");

                return;
            }
    }

    //Draw the GUI.
    public override void DoGUI()
    {

    }

    /// <summary>
    /// The checks run in EndGUI because DoPopUpBox has to be called every GUI pass while the popup
    /// is open. If an hour has passed, focusRegained stays true until the popup is dismissed.
    /// </summary>
    public override void EndGUI()
    {
        comingFromIdle = true;
        if (focusRegained == true)
        {
            if (HourPassed())
            {
                DisplayInactivePopUp();

                if (DifferentDay())
                {
                    MCP.hasDayTripped = false;
                }
            }
            else
            {
                focusRegained = false;
            }
        }


        if (tripPopUp == true)
        {
            DisplayInactivePopUp();

            if (DifferentDay())
            {
                MCP.hasDayTripped = false;
            }
        }
    }

    /// <summary>
    /// Only focus changes that happen while logged in count, and prevFocus drops repeated events
    /// that carry the same value.
    /// </summary>
    public void OnApplicationFocus(bool isFocus)
    {
        if (MCP.loginSuccess)
        {
            if (isFocus != prevFocus)
            {
                if (isFocus == true)
                {
                    focusRegained = true;
                    prevFocus = isFocus;
                }

                else
                {
                    timeLostFocus = DateTime.UtcNow;
                    prevFocus = isFocus;
                }
            }
        }
    }
}
