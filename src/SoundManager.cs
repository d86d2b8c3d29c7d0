/*
 * Plays sound effects through the AudioSource on this object. Each gameplay effect has a flag that
 * lets it play once and then stay silent until ResetHits clears all flags, which
 * PlayerMovement.ResetPose calls, so repeated collisions in one attempt give one sound. Clicks
 * play every time. The two coroutines play voice clips after a delay and must be started with
 * StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{
    public LevelManager levelManager;
    [SerializeField] private AudioClip buttonSound;
    [SerializeField] private AudioClip errorSound;
    [SerializeField] private AudioClip openerSound;
    [SerializeField] private AudioClip enemySound;
    [SerializeField] private AudioClip levelFinishSound;
    [SerializeField] private AudioClip clickSound;
    [SerializeField] private AudioClip shrinkSound;
    public AudioClip anna_hi;
    public AudioClip anna_scan;
    public AudioClip anna_move;
    public AudioClip anna_portal;
    public AudioClip anna_scancharges;
    public AudioClip anna_sensemoving;
    public AudioClip anna_darkzones;
    public AudioClip anna_beleive;
    public AudioClip anna_supportive;
    public AudioClip anna_portaldisabled;
    public AudioClip anna_movingspheres;
    public AudioClip anna_balance;
    public AudioClip anna_music;
    public AudioClip anna_sing;
    public AudioClip anna_haha;
    public AudioClip anna_recharge;
    public AudioClip anna_purple;
    public AudioClip anna_blue;
    public AudioClip anna_nodata;
    public AudioClip anna_engeneers;
    public AudioClip anna_great;
    public AudioClip anna_time;

    public AudioClip anna_chill;
    public AudioClip anna_tested;
    public AudioClip anna_final;
    AudioSource audioData;
    public bool hit;
    public bool hit_error;
    public bool hit_opener;
    public bool hit_enemy;
    public bool level_finish;
    public bool shrinksound;
    // Start is called before the first frame update
    void Start()
    {
        // Flags start cleared, so each effect can play once in the first attempt.
        audioData = GetComponent<AudioSource>();
        hit = false;
        hit_error = false;
        hit_enemy = false;
        hit_opener = false;
        level_finish = false;
        shrinksound = false;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OpenGates()
    {
        // Gate opening plays buttonSound only once per attempt.
        if (hit == false)
        {
            audioData.clip = buttonSound;
            audioData.PlayOneShot(buttonSound);
            hit = true;
        }

    }

    public void HitBlinder()
    {
        if (hit_error == false)
        {
            audioData.clip = errorSound;
            audioData.PlayOneShot(errorSound);
            hit_error = true;
        }

    }

    public void HitOpener()
    {
        if (hit_opener == false)
        {
            audioData.clip = openerSound;
            audioData.PlayOneShot(openerSound);
            hit_opener = true;
        }

    }

    public void ShrinkSound()
    {
        if (shrinksound == false)
        {
            audioData.clip = shrinkSound;
            audioData.PlayOneShot(shrinkSound);
            shrinksound = true;
        }
    }

    public void HitEnemy()
    {
        if (hit_enemy == false)
        {
            audioData.clip = enemySound;
            audioData.PlayOneShot(enemySound);
            hit_enemy = true;
        }

    }

    /// <summary>
    /// All six flags are cleared here; an effect whose flag stayed set would stay silent in later
    /// attempts.
    /// </summary>
    public void ResetHits()
    {
        hit_error = false;
        hit = false;
        hit_opener = false;
        hit_enemy = false;
        level_finish = false;
        shrinksound = false;
    }

    public void LevelEnd()
    {
        if (level_finish == false)
        {
            audioData.clip = levelFinishSound;
            audioData.PlayOneShot(levelFinishSound);
            level_finish = true;
        }
    }

    public void ClickSound()
    {
        // Has no flag, so every click plays, and clicks can overlap because PlayOneShot does not
        // cut the previous one.
        audioData.clip = clickSound;
        audioData.PlayOneShot(clickSound);
    }

    public IEnumerator PlayTutorial(AudioClip tutorialclip)
    {
        // Waits half a second, then stops the source before the tutorial clip starts.
        yield return new WaitForSeconds(0.5f);
        audioData.Stop();
        audioData.clip = tutorialclip;
        audioData.PlayOneShot(tutorialclip);
    }

    public IEnumerator HiAnna(AudioClip clip)
    {
        yield return new WaitForSeconds(0.25f);
        audioData.clip = clip;
        audioData.PlayOneShot(clip);
        // The scan-time button is shown five seconds after the clip starts, whether or not the
        // clip has finished.
        yield return new WaitForSeconds(5f);
        levelManager.ScanButtonTime.SetActive(true);
    }

}
