/*
 * Plays all the sounds of the cooking lessons through several AudioSources: looping BGM, one-shot
 * and looping effects, appliance loops created in Start (two gas rings, pan, pot and mixer), and
 * narration clips loaded per theme from Resources. Narration follows currentStep. PlaySound plays
 * lstAudioClip[step] on audioSource and, by themaNo and step, either schedules NextPlay to move on
 * by itself or ShowHint and OffExplain to wait for the player. Success, fail and explain cues come
 * from lstAudioSF and are chained with Invoke and CancelInvoke by method name, so renaming any of
 * those methods silently breaks the timing. Theme and step are mirrored into GameMgr's nCurThemaNo
 * and nCurStepNo.
 */
using UnityEngine;
using System.Collections;

public class SoundMgr : MonoBehaviour
{
    // audio clips
    [SerializeField]
    AudioClip[] lstAudioClip = null;

    // sound effect
    [SerializeField]
    AudioClip[] lstAudioSF = null;

    // audio source
    [SerializeField]
    AudioSource audioSource = null;

    /// <summary>
    /// audioEffect carries the PlayEffect one-shots and the single loop of PlayEffectLoop.
    /// audioOneshotEffect below serves PlayOneshotSound, so the two kinds of effect never cut each
    /// other off.
    /// </summary>
    [SerializeField]
    AudioSource audioEffect = null;

    // 1회 재생 용
    [SerializeField]
    AudioSource audioOneshotEffect = null;

    // audio repeat source
    [SerializeField]
    AudioSource audioEffect2 = null;

    // audio repeat source
    [SerializeField]
    AudioSource audioEffect3 = null;

    // bgm
    [SerializeField]
    AudioSource audioSourceBGM = null;

    // 레인지
    //   (gasrange_left = 화구 -> pan, gasrange_right = 화구 -> pot)
    AudioSource asGasrangeLeft = null;
    /// <summary>
    /// The left ring goes with the pan and asBake, the right with the pot and asBoil. Turning the
    /// left ring off in PlayGasSound_Game also silences asBake, but turning the right one off
    /// leaves asBoil running.
    /// </summary>
    AudioSource asGasrangeRight = null;

    // 화구 (왼쪽:굽다, 오른쪽:끓다)
    AudioSource asBake = null;
    AudioSource asBoil = null;

    // 믹서
    AudioSource asMixer = null;

    /// <summary>
    /// Creates the five appliance sources at runtime on this GameObject. They stay null until Start
    /// has run, so AllStopEffect, PlayBubble, PlayBake, PlayMixer and PlayGasSound_Game must not be
    /// called before then.
    /// </summary>
    private void Start()
    {
        asGasrangeLeft = gameObject.AddComponent<AudioSource>();
        asGasrangeRight = gameObject.AddComponent<AudioSource>();
        asBake = gameObject.AddComponent<AudioSource>();
        asBoil = gameObject.AddComponent<AudioSource>();
        asMixer = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Theme of the loaded narration set. LoadState is the only place it is assigned, and PlaySound
    /// switches on it to pick the follow-up for each step.
    /// </summary>
    ThemaInfo themaNo;

    /// <summary>
    /// Indexed everywhere by the int value of SoundEffect, so the array's order must match that
    /// enum. LoadEffect replaces the inspector list with whatever Resources.LoadAll returns for
    /// Sound/Effect2/.
    /// </summary>
    [SerializeField]
    AudioClip[] lstEffectClip = null;

    /// <summary>
    /// Indexed by the int value of Sound_BGM in PlayBGM.
    /// </summary>
    [SerializeField]
    AudioClip[] lstBgmClip = null;

    /// <summary>
    /// Changes only the BGM source; effects and narration keep their own volume.
    /// </summary>
    public void ChangeVolume(float volume)
    {
        audioSourceBGM.volume = volume;
    }

    public void StopBGM()
    {
        if (audioSourceBGM.isPlaying)
        {
            audioSourceBGM.Stop();
        }
    }

    /// <summary>
    /// Replaces whatever BGM is playing with clip (int)state and loops it until StopBGM or the next
    /// PlayBGM.
    /// </summary>
    public void PlayBGM(Sound_BGM state)
    {
        if (audioSourceBGM.isPlaying)
        {
            audioSourceBGM.Stop();
        }
        audioSourceBGM.clip = lstBgmClip[(int)state];
        audioSourceBGM.loop = true;
        audioSourceBGM.Play();
    }

    /// <summary>
    /// Both clips go through PlayOneShot on audioOneshotEffect, so the second, started 0.25 s later
    /// by a coroutine, overlaps the tail of the first.
    /// </summary>
    public void PlayHitSound()
    {
        PlayOneshotSound(SoundEffect.CatAttack1);
        StartCoroutine(PlayOneshotSound_Interval(SoundEffect.CatAttack2, 0.25f));
    }

    public void PlayTwoSound(SoundEffect first, SoundEffect two, float delayTime)
    {
        PlayOneshotSound(first);
        StartCoroutine(PlayOneshotSound_Interval(two, delayTime));
    }

    /// <summary>
    /// Both delayed sounds are timed from this call, not from each other. With delayTime 0.5, first
    /// plays at 0, three at the fixed 0.25 s and two at 0.5 s.
    /// </summary>
    public void PlayThreeSound(SoundEffect first, SoundEffect two, SoundEffect three, float delayTime)
    {
        PlayOneshotSound(first);
        StartCoroutine(PlayOneshotSound_Interval(two, delayTime));
        StartCoroutine(PlayOneshotSound_Interval(three, 0.25f));
    }

    /// <summary>
    /// PlayOneShot lets repeated calls overlap instead of restarting the source. An enum value past
    /// the end of lstEffectClip throws IndexOutOfRangeException.
    /// </summary>
    public void PlayOneshotSound(SoundEffect effect)
    {
        Debug.Log($"effect={effect} length={lstEffectClip.Length}");
        audioOneshotEffect.PlayOneShot(lstEffectClip[(int)effect]);
    }

    /// <summary>
    /// Starts the clip and returns its length in seconds, so the caller can wait for it to finish.
    /// </summary>
    public float Get_PlayOneshotSound(SoundEffect effect)
    {
        PlayOneshotSound(effect);
        return lstEffectClip[(int)effect].length;
    }

    /// <summary>
    /// WaitForSeconds runs on scaled game time, so with Time.timeScale at 0 the delayed sound never
    /// starts. The coroutine also ends if this component's GameObject is deactivated first.
    /// </summary>
    IEnumerator PlayOneshotSound_Interval(SoundEffect effect, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PlayOneshotSound(effect);
    }

    // 사운드 재생 2가지 방법 지원
    public void SetEffect(SoundEffect eff)
    {
        PlayEffect((int)eff);
    }

    // 사운드 1번만 재생
    public void PlayEffect(int index)
    {
        audioEffect.PlayOneShot(lstEffectClip[index]);
    }

    // 사운드 반복 재생
    public void PlayEffectLoop(int index)
    {
        // Assigning a new clip ends the previous loop on audioEffect, so only one such loop can
        // run at a time.
        audioEffect.clip = lstEffectClip[index];
        audioEffect.loop = true;
        audioEffect.Play();
    }

    /// <summary>
    /// Loops whatever clip audioEffect already holds, either from the last PlayEffectLoop(int) call
    /// or from the inspector.
    /// </summary>
    public void PlayEffectLoop()
    {
        audioEffect.loop = true;
        audioEffect.Play();
    }

    /// <summary>
    /// Also stops narration on audioSource before clearing effects. Its loop flag is reset only
    /// when it was playing.
    /// </summary>
    public void Main_AllStopEffect()
    {
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
            audioSource.loop = false;
        }
        AllStopEffect();
    }

    /// <summary>
    /// Cancels the pending narration chain first, so no scheduled NextPlay, RepeatPlay,
    /// FailRepeatPlay or SendState can start sound again after the stop. audioEffect3,
    /// audioOneshotEffect, audioSource and the BGM are left as they are. Loop flags are reset only
    /// on sources that were playing.
    /// </summary>
    public void AllStopEffect()
    {
        CancelInvoke("NextPlay");
        CancelInvoke("FailRepeatPlay");
        CancelInvoke("RepeatPlay");
        CancelInvoke("SendState");

        if (audioEffect.isPlaying)
        {
            audioEffect.Stop();
            audioEffect.loop = false;
        }

        if (audioEffect2.isPlaying)
        {
            audioEffect2.Stop();
            audioEffect2.loop = false;
        }

        if (asGasrangeLeft.isPlaying)
        {
            asGasrangeLeft.Stop();
            asGasrangeLeft.loop = false;
        }

        if (asGasrangeRight.isPlaying)
        {
            asGasrangeRight.Stop();
            asGasrangeRight.loop = false;
        }

        if (asBake.isPlaying)
        {
            asBake.Stop();
            asBake.loop = false;
        }

        if (asBoil.isPlaying)
        {
            asBoil.Stop();
            asBoil.loop = false;
        }

        if (asMixer.isPlaying)
        {
            asMixer.Stop();
            asMixer.loop = false;
        }
    }

    // 사운드를 멈추자
    public void StopEffect()
    {
        audioEffect.Stop();
        audioEffect.loop = false;
    }

    /// <summary>
    /// true restarts the boil loop from its beginning even when it was already running; false just
    /// stops it.
    /// </summary>
    public void PlayBubble(bool state)
    {
        if (asBoil.isPlaying)
        {
            asBoil.Stop();
        }

        if (state)
        {
            asBoil.clip = lstEffectClip[(int)SoundEffect.Boil];
            asBoil.loop = true;
            asBoil.Play();
        }
        else
        {
            asBoil.loop = false;
            asBoil.Stop();
        }
    }

    /// <summary>
    /// Same pattern as PlayBubble, but on asBake with the Boil2 clip.
    /// </summary>
    public void PlayBake(bool state)
    {
        if (asBake.isPlaying)
        {
            asBake.Stop();
        }

        if (state)
        {
            asBake.clip = lstEffectClip[(int)SoundEffect.Boil2];
            asBake.loop = true;
            asBake.Play();
        }
        else
        {
            asBake.loop = false;
            asBake.Stop();
        }
    }


    /// <summary>
    /// Loops the MixerOn2 clip on asMixer. MixerOn reaches this through Mixer_Ing after the
    /// start-up clip.
    /// </summary>
    public void PlayMixer(bool state)
    {
        if (asMixer.isPlaying)
        {
            asMixer.Stop();
        }

        if (state)
        {
            asMixer.clip = lstEffectClip[(int)SoundEffect.MixerOn2];
            asMixer.loop = true;
            asMixer.Play();
        }
        else
        {
            asMixer.loop = false;
            asMixer.Stop();
        }
    }

    // 화구 (game)
    public void PlayGasSound_Game(string obj_name, bool state)
    {
        // Only the exact names "Pan" and "Pot" do anything. Any other string, a different letter
        // case or null falls through the switch silently.
        switch (obj_name)
        {
            case "Pan":
                if (asGasrangeLeft.isPlaying)
                {
                    asGasrangeLeft.Stop();
                }

                if (state)
                {
                    asGasrangeLeft.clip = lstEffectClip[(int)SoundEffect.Gas];
                    asGasrangeLeft.loop = true;
                    asGasrangeLeft.Play();
                }
                else
                {
                    // Switching the pan's ring off also stops asBake; the Pot branch below does
                    // not touch asBoil.
                    if (asBake.isPlaying)
                    {
                        asBake.Stop();
                    }

                    asGasrangeLeft.loop = false;
                    asGasrangeLeft.Stop();
                }
                break;
            case "Pot":
                if (asGasrangeRight.isPlaying)
                {
                    asGasrangeRight.Stop();
                }

                if (state)
                {
                    asGasrangeRight.clip = lstEffectClip[(int)SoundEffect.Gas];
                    asGasrangeRight.loop = true;
                    asGasrangeRight.Play();
                }
                else
                {
                    asGasrangeRight.loop = false;
                    asGasrangeRight.Stop();
                }
                break;
        }
    }

    // 화구 ON
    public void GasOn()
    {
        // Uses audioEffect2, the same source as RepeatEffectOn and PlayEffect2, so any of those
        // replaces the gas loop, and this replaces them.
        audioEffect2.clip = lstEffectClip[(int)SoundEffect.Gas];
        audioEffect2.loop = true;
        audioEffect2.Play();
    }

    // 화구 OFF
    public void GasOff()
    {
        audioEffect2.Stop();
        audioEffect2.loop = false;
    }

    // 믹서 ON
    public void MixerOn()
    {
        PlayOneshotSound(SoundEffect.MixerOn);
        // The running loop starts only after the start-up clip has fully played; MixerOff cancels
        // this Invoke, so a quick on/off leaves the mixer quiet.
        Invoke("Mixer_Ing", lstEffectClip[(int)SoundEffect.MixerOn].length);
    }

    /// <summary>
    /// Target of the Invoke in MixerOn and the CancelInvoke in MixerOff, both by name.
    /// </summary>
    public void Mixer_Ing()
    {
        PlayMixer(true);
    }

    // 믹서 OFF
    public void MixerOff()
    {
        // Plays the stop click, drops a start of the loop that is still pending, then ends the
        // loop if it had already begun.
        PlayOneshotSound(SoundEffect.MixerOff);
        CancelInvoke("Mixer_Ing");

        PlayMixer(false);
    }


    // Effect Loop 반복
    public void RepeatEffectOn(SoundEffect eff)
    {
        // Returns quietly when no effect clips are loaded. An out-of-range eff on a non-empty
        // array still throws.
        if (lstEffectClip.Length <= 0) return;

        audioEffect2.clip = lstEffectClip[(int)eff];
        audioEffect2.loop = true;
        audioEffect2.Play();
    }
    public void RepeatEffectOff()
    {
        audioEffect2.Stop();
        audioEffect2.loop = false;
    }

    // Effect Loop 반복 3
    public void RepeatEffectOn3(SoundEffect eff)
    {
        // audioEffect3 runs alongside audioEffect2, so two loops can play at once. AllStopEffect
        // does not stop this one; only RepeatEffectOff3 or a new clip from PlayEffect3 ends it.
        if (lstEffectClip.Length <= 0) return;

        audioEffect3.clip = lstEffectClip[(int)eff];
        audioEffect3.loop = true;
        audioEffect3.Play();
    }

    public void RepeatEffectOff3()
    {
        audioEffect3.Stop();
        audioEffect3.loop = false;
    }


    // Effect 1회 재생
    public void PlayEffect2(SoundEffect sound)
    {
        // Unlike PlayOneShot, assigning the clip and calling Play cuts off whatever audioEffect2
        // was playing, including a gas or repeat loop.
        if (lstEffectClip.Length <= 0) return;

        audioEffect2.clip = lstEffectClip[(int)sound];
        audioEffect2.loop = false;
        audioEffect2.Play();
    }

    public void PlayEffect3(SoundEffect sound)
    {
        if (lstEffectClip.Length <= 0) return;

        audioEffect3.clip = lstEffectClip[(int)sound];
        audioEffect3.loop = false;
        audioEffect3.Play();
    }

    // 자유놀이 Sound Load
    public void LoadFreeState()
    {
        // Replaces the narration set with the Sound/Free clips. Element 0 of this array is played
        // as a lead-in before every free sound.
        lstAudioClip = Resources.LoadAll<AudioClip>("Sound/Free/");
    }

    // 자유놀이 효과음 재생 (00~04)
    public void PlayFreeSound(int index)
    {
        StartCoroutine(CoroutinePlayFreeSound(index));
    }

    /// <summary>
    /// Plays clip 0, waits its length plus 2 s, then plays the requested clip. With a 3 s clip 0,
    /// the chosen clip starts at 5 s; index 0 plays clip 0 twice.
    /// </summary>
    public IEnumerator CoroutinePlayFreeSound(int index)
    {
        audioSource.PlayOneShot(lstAudioClip[0]);
        yield return new WaitForSeconds(lstAudioClip[0].length + 2f);
        audioSource.PlayOneShot(lstAudioClip[index]);
    }

    public float GetFreeLength(int index)
    {
        return lstAudioClip[index].length;
    }

    /// <summary>
    /// Stops the current narration and cancels the pending NextPlay and SendState, so the old
    /// theme's chain cannot fire into the new clip set.
    /// </summary>
    public void LoadState(ThemaInfo themaNo, int stepNo)
    {
        Debug.Log("LoadState: thema=" + themaNo.ToString() + " stepNo=" + stepNo);
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        CancelInvoke("NextPlay");
        CancelInvoke("SendState");

        this.themaNo = themaNo;
        currentStep = stepNo;
        // The folder name is the ThemaInfo value's ToString, and each step number is a position in
        // the loaded array.
        lstAudioClip = Resources.LoadAll<AudioClip>("Sound/Thema/" + themaNo);
        currentStep = 0;

        GameMgr.GetInstance().nCurThemaNo = (int)themaNo;
        GameMgr.GetInstance().nCurStepNo = currentStep;

        // The server only records theme and step; clients start the narration.
        if (!VRConfig.isServer)
        {
            PlaySound(currentStep);
        }
    }

    /// <summary>
    /// Set by FailPlay and cleared by NextStep, NextPlay and Success_Interval. While it is set,
    /// SendState reports nothing.
    /// </summary>
    bool isFail = false;
    /// <summary>
    /// -1 until a theme is loaded; afterwards the index into lstAudioClip of the current narration.
    /// </summary>
    int currentStep = -1;

    public void LoadEffect(ThemaInfo themaNo, int stepNo)
    {
        lstEffectClip = Resources.LoadAll<AudioClip>("Sound/Effect2/");
    }

    /// <summary>
    /// Jumps to a given step, clearing the failure flag and cancelling the pending auto-advance and
    /// state report before the new clip plays.
    /// </summary>
    public void NextStep(int step)
    {
        isFail = false;
        currentStep = step;
        GameMgr.GetInstance().nCurStepNo = currentStep;
        CancelInvoke("NextPlay");
        CancelInvoke("SendState");

        // The tomato prep reuses clip 6 for steps 1 and 4, and the pineapple prep uses clip 11 for
        // step 1, so the step number and the clip index differ there.
        if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Pre_Tomato)
        {
            if (currentStep == 1 || currentStep == 4)
            {
                PlaySound(6);
            }
            else
            {
                PlaySound(currentStep);
            }
        }
        else if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Pre_Pineapple && currentStep == 1)
        {
            PlaySound(11);
        }
        else
        {
            PlaySound(currentStep);
        }
    }

    /// <summary>
    /// Pause after a narration-only clip before NextPlay runs; a 3 s clip moves on at 4.4 s.
    /// </summary>
    float DELAY_TIME = 1.4f;
    /// <summary>
    /// Invoked by name after narration-only steps. The server just counts the step. A client plays
    /// the next clip if one exists, so with 5 clips and currentStep 4 the test 5 &gt; 5 fails and
    /// it stays on the last step.
    /// </summary>
    public void NextPlay()
    {
        if (VRConfig.isServer)
        {
            currentStep++;
        }
        else
        {
            isFail = false;
            if (lstAudioClip.Length > currentStep + 1)
            {
                PlaySound(++currentStep);
                GameMgr.GetInstance().nCurStepNo = currentStep;
            }
        }
    }
    /// <summary>
    /// Reports currentStep as playing through GameMgr's network manager. This happens only on a
    /// non-server client in the online free-mode lesson, and not while isFail is set.
    /// </summary>
    public void SendState()
    {
        Debug.Log("SendState gamemode : " + VRConfig.gamemode);
        if (!VRConfig.isServer && VRConfig.gamemode == (int)GameMode.Free
            && VRConfig.playmode == (int)PlayMode.Online)
        {
            Debug.Log("SendState");
            if (isFail) return;

            GameMgr.GetInstance().GetNetworkMgr().GameStatus(currentStep, (int)ConnState.Play);
        }
    }

    // 이벤트 성공 후 error 음성을 재생하지 않도록 SendState를 캔슬
    public void CancelSendState()
    {
        CancelInvoke("SendState");
    }

    /// <summary>
    /// Replays through PlaySound, so the step's hint, auto-advance and state report are scheduled
    /// again.
    /// </summary>
    public void RepeatPlay()
    {
        PlaySound(currentStep);
    }

    /// <summary>
    /// Goes through RepeatSound, which replays the bare clip unless an event explanation is in
    /// progress.
    /// </summary>
    public void FailRepeatPlay()
    {
        RepeatSound(currentStep);
    }

    // 튜토 1개 돌린다
    public void ExplainPlay()
    {
        // Plays the explain cue, then repeats the current step 1 s after the cue ends. The earlier
        // CancelInvoke keeps a previously queued repeat from firing as well.
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        CancelInvoke("FailRepeatPlay");
        Failed_Action();
        audioSource.PlayOneShot(lstAudioSF[(int)SoundFail.ExplainPlay]);
        Invoke("FailRepeatPlay", lstAudioSF[(int)SoundFail.ExplainPlay].length + 1f);
    }

    /// <summary>
    /// Unlike FailPlay, this neither queues a repeat of the step nor sets isFail.
    /// </summary>
    public void Fail()
    {
        Debug.Log("Call Fail");

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        // Only the lesson (GameMode.Free) cancels the pending repeat here, so in other modes a
        // queued FailRepeatPlay still runs after this fail sound.
        if (VRConfig.gamemode == (int)GameMode.Free)
        {
            CancelInvoke("FailRepeatPlay");
        }
        Failed_Action();
        audioSource.PlayOneShot(lstAudioSF[(int)SoundFail.Fail]);
    }

    public void FailPlay()
    {
        Debug.Log("Call FailPlay");

        // isFail stays set until a success or the next step, so SendState does not report the
        // failed attempt as playing.
        isFail = true;
        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        CancelInvoke("FailRepeatPlay");
        Failed_Action();
        audioSource.PlayOneShot(lstAudioSF[(int)SoundFail.Fail]);
        // With a 2 s fail clip, the step's narration is repeated at 3 s.
        Invoke("FailRepeatPlay", lstAudioSF[(int)SoundFail.Fail].length + 1f);
    }

    // Event Success 후 사운드 출력
    public void Success()
    {
        // Only delays by 2 s; Success_Interval does the cancelling and plays the cue.
        Invoke("Success_Interval", 2f);
    }

    /// <summary>
    /// Cue length plus a fixed 4 s, so a 1.5 s cue gives 5.5.
    /// </summary>
    public float Get_Success_Length()
    {
        return lstAudioSF[(int)SoundSuccess.Success].length + 4f;
    }

    /// <summary>
    /// Cancels every pending narration follow-up so no old auto-advance or fail repeat plays over
    /// the success cue, then clears the failure flag.
    /// </summary>
    public void Success_Interval()
    {
        CancelInvoke("NextPlay");
        CancelInvoke("RepeatPlay");
        CancelInvoke("FailRepeatPlay");

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }
        Success_Action();
        audioSource.PlayOneShot(lstAudioSF[(int)SoundSuccess.Success]);
        isFail = false;
    }

    /// <summary>
    /// On a step that has a successor, the index moves at once, so GameMgr sees the new step while
    /// the cue plays; clients then hear it through RepeatPlay once the cue plus 2 s has passed. On
    /// the last step it instead schedules GameResult after that step's clip length.
    /// </summary>
    public void SuccessPlay_Interval()
    {
        Success_Interval();
        if (lstAudioClip.Length > currentStep + 1)
        {
            currentStep++;
            GameMgr.GetInstance().nCurStepNo = currentStep;

            if (!VRConfig.isServer)
            {
                Invoke("RepeatPlay", lstAudioSF[(int)SoundSuccess.Success].length + 2f);
            }
        }
        else
        {
            Debug.Log("here..?");
            Invoke("GameResult", lstAudioClip[currentStep].length);
        }
    }

    /// <summary>
    /// Same 2 s delay as Success, but the step also advances.
    /// </summary>
    public void SuccessPlay()
    {
        Invoke("SuccessPlay_Interval", 2f);
    }


    /// <summary>
    /// With no event explanation in progress, it replays only the clip, scheduling neither hints
    /// nor auto-advance. During an explanation it uses PlaySound, which schedules them again,
    /// except for sandwich step 4, which takes the plain replay.
    /// </summary>
    public void RepeatSound(int step)
    {
        if (!GameMgr.GetInstance().isEventExplain)
        {
            StartTalking();

            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            audioSource.PlayOneShot(lstAudioClip[step]);
        }
        else
        {
            // SandWich에 한해서 같은거 또 들어가니까 방지
            if (GameMgr.GetInstance().nCurThemaNo == (int)ThemaInfo.Cook_Sandwich && step == 4)
            {
                StartTalking();

                if (audioSource.isPlaying)
                {
                    audioSource.Stop();
                }

                audioSource.PlayOneShot(lstAudioClip[step]);
            }
            else
            {
                PlaySound(step);
            }
        }
    }

    /// <summary>
    /// Does nothing once GameMgr reports the result. Otherwise it marks the narrator as talking,
    /// plays the step's clip and schedules follow-ups by theme and step. Narration-only steps
    /// invoke NextPlay after the clip plus DELAY_TIME; event steps show the hint after 0.5 s and
    /// clear isEventExplain when the clip ends. A step missing from its theme's lists, or a theme
    /// not listed, gets no follow-up.
    /// </summary>
    public void PlaySound(int step)
    {
        if (GameMgr.GetInstance().isResult)
        {
            return;
        }

        StartTalking();

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        Debug.Log("PlaySound: step=" + step);
        audioSource.PlayOneShot(lstAudioClip[step]);

        // Switches on themaNo from LoadState, not on GameMgr's nCurThemaNo, which NextStep reads.
        switch (themaNo)
        {
            // steak
            case ThemaInfo.Cook_Steak:
                switch (step)
                {
                    case 0:
                    case 2:
                    case 3:
                    case 8:
                        Invoke("NextPlay", lstAudioClip[step].length + DELAY_TIME);
                        break;

                    case 1:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 9:
                    case 10:
                        Invoke("ShowHint", 0.5f);
                        Invoke("OffExplain", lstAudioClip[step].length);
                        break;
                }
                break;

            // ramen
            case ThemaInfo.Cook_Ramen:
                switch (step)
                {
                    case 0: // mainAudio 하나
                    case 1: // mainAudio 하나
                    case 2: // mainAudio 하나
                    case 5: // mainAudio 하나
                        // Ramen marks its narration-only steps as an explanation, which makes
                        // RepeatSound replay them through PlaySound. Within this class, only
                        // OffExplain clears the flag.
                        GameMgr.GetInstance().isEventExplain = true;
                        Invoke("NextPlay", lstAudioClip[step].length + DELAY_TIME);
                        break;
                    case 4:
                        CancelInvoke("DrawPotGauge");
                        GameMgr.GetInstance().isEventExplain = true;
                        // Draws the pot gauge and ends the explanation 1 s after the clip. The
                        // preceding CancelInvoke stops a replay from drawing it twice.
                        Invoke("DrawPotGauge", lstAudioClip[step].length + 1f);
                        Invoke("OffExplain", lstAudioClip[step].length + 1f);
                        break;

                    case 3:
                    case 6:
                    case 7:
                    case 8:
                        Invoke("ShowHint", 0.5f);
                        Invoke("OffExplain", lstAudioClip[step].length);
                        break;
                }
                break;

            case ThemaInfo.Pre_Pineapple:
                switch (step)
                {
                    // main audio 하나
                    case 0: // main audio 하나인 것들 
                    case 1:
                    case 4:
                    case 6:
                        Invoke("NextPlay", lstAudioClip[step].length + DELAY_TIME);
                        break;

                    case 2:
                    case 3:
                    case 5:
                        Invoke("ShowHint", 0.5f);
                        Invoke("OffExplain", lstAudioClip[step].length);
                        break;
                }
                break;

            // 토마토 스파게티
            case ThemaInfo.Pre_Tomato:
                switch (step)
                {
                    // main audio 하나
                    case 0:
                    case 1:
                    case 4:
                    case 6:
                        Invoke("NextPlay", lstAudioClip[step].length + DELAY_TIME);
                        break;

                    case 2:
                    case 3:
                    case 5:
                        Invoke("ShowHint", 0.5f);
                        Invoke("OffExplain", lstAudioClip[step].length);
                        break;
                }
                break;

            // 토마토 주스, 파인애플 주스
            case ThemaInfo.Cook_Tomato_Juice:
            case ThemaInfo.Cook_Pineapple_Juice:
                switch (step)
                {
                    case 0:
                    case 1:
                    case 6:
                        Invoke("NextPlay", lstAudioClip[step].length + DELAY_TIME);
                        break;

                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        Invoke("ShowHint", 0.5f);
                        Invoke("OffExplain", lstAudioClip[step].length);
                        break;
                }
                break;

            // 샌드위치
            case ThemaInfo.Cook_Sandwich:
                switch (step)
                {
                    case 0:
                    case 2:
                    case 10:
                        Invoke("NextPlay", lstAudioClip[step].length + DELAY_TIME);
                        break;

                    case 1:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        Invoke("ShowHint", 0.5f);
                        Invoke("OffExplain", lstAudioClip[step].length);
                        break;
                }
                break;
        }

        // Reports the new step right after its clip starts; SendState checks the same conditions
        // again itself.
        if (!VRConfig.isServer
            && VRConfig.gamemode == (int)GameMode.Free
            && VRConfig.playmode == (int)PlayMode.Online)
        {
            SendState();
        }

        Debug.Log("SoudnPlay Step : " + step + ", gamemode = " + VRConfig.gamemode);

        // After the last clip, the lesson result follows 2 s after it ends: StudyResult stops the
        // effects, plays the result cue and, 2 s later, starts the study through GameMgr.
        if (lstAudioClip.Length == step + 1)
        {
            Invoke("StudyResult", lstAudioClip[step].length + 2f);
        }

        // Clears the talking state once the clip's length has passed.
        Invoke("StopTalking", lstAudioClip[step].length);
    }

    // 이벤트 힌트 출력
    public void ShowHint()
    {
        // This and the two wrappers below exist so PlaySound can schedule the GameMgr calls by
        // name with Invoke.
        GameMgr.GetInstance().ShowHint();
    }

    // 냄비에 게이지 그려주기
    public void DrawPotGauge()
    {
        GameMgr.GetInstance().DrawPotGauge();
    }

    // 이벤트 설명 출력 종료
    public void OffExplain()
    {
        GameMgr.GetInstance().isEventExplain = false;
    }

    public void StudyToFreePlay()
    {
        // Plays only the result cue, with no effect stop and no GameMgr call.
        audioSource.PlayOneShot(lstAudioSF[(int)SoundSuccess.StudyResult]);
    }

    public IEnumerator StudyResult_Interval()
    {
        // Stops the effect loops first so the result cue is heard on its own; narration on
        // audioSource keeps playing.
        AllStopEffect();

        audioSource.PlayOneShot(lstAudioSF[(int)SoundSuccess.StudyResult]);
        yield return new WaitForSeconds(2f);
        GameMgr.GetInstance().StartStudy();
    }

    public void StudyResult()
    {
        StartCoroutine(StudyResult_Interval());
    }

    public void GameResult()
    {
        // Unlike StudyResult, the cue and GameMgr.Result happen together, with no delay and no
        // effect stop.
        audioSource.PlayOneShot(lstAudioSF[(int)SoundSuccess.StudyResult]);
        GameMgr.GetInstance().Result();
    }

    public void StartTalking()
    {
        GameMgr.GetInstance().StartTalking();
    }

    public void StopTalking()
    {
        // PlaySound invokes this by name when its clip ends.
        GameMgr.GetInstance().StopTalking();
    }

    public void Success_Action()
    {
        GameMgr.GetInstance().Success_Action();
    }

    public void Failed_Action()
    {
        GameMgr.GetInstance().Failed_Action();
    }

    void Play_Try()
    {
        // Invoked by name from Success_Put_Fruit.
        audioSource.PlayOneShot(lstAudioSF[(int)SoundSuccess.Success_Event]);
    }

    public void Success_Put_Fruit()
    {
        // Success cue now and the Success_Event cue 2 s later; the step does not advance.
        Success_Interval();
        Invoke("Play_Try", 2f);
    }

    /// <summary>
    /// Plays the bare clip with no result check, follow-ups or state report. Because no StopTalking
    /// is scheduled here, the talking state stays on until StopTalking is called some other way.
    /// </summary>
    public void PlaySound_Server(int step)
    {
        StartTalking();

        if (audioSource.isPlaying)
        {
            audioSource.Stop();
        }

        Debug.Log("PlaySound_Server: step=" + step);
        audioSource.PlayOneShot(lstAudioClip[step]);
    }
}
