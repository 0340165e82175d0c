/*
 * Shows a movie object once the player has stood idle, but only while VRConfig.gamemode is -1.
 * Each frame the player's pose is compared with the last stored pose. A change past either
 * threshold stores the new pose, zeroes idleSeconds and hides the movie. Otherwise idleSeconds
 * grows until it passes WAITTIME seconds and the movie is shown.
 */
using UnityEngine;

public class MovieManager : MonoBehaviour
{
    [SerializeField]
    private GameObject objPlayer;

    private Transform trans;

    [SerializeField]
    private GameObject objMovie;

    private bool isMovieOn = false;

    const int WAITTIME = 30;
    public float translationThreshold = 0.001f;
    public float rotationThreshold = 0.001f;

    Vector3 lastPosition;
    Quaternion lastRotation;
    float idleSeconds;

    void Update()
    {
        if(VRConfig.gamemode == -1)
        {
            var xform = objPlayer.transform;

            var translationSinceStart = (xform.position - lastPosition).sqrMagnitude > translationThreshold;
            // Quaternion dot is the cosine of half the angle between the rotations, so a value
            // below 0.999 means they differ by more than about 5 degrees.
            var rotationSinceStart = Quaternion.Dot(xform.rotation, lastRotation) < 1f - rotationThreshold;

            if (translationSinceStart || rotationSinceStart)
            {
                idleSeconds = 0;
                lastPosition = xform.position;
                lastRotation = xform.rotation;

                if(objMovie.activeSelf)
                {
                    isMovieOn = false;
                    objMovie.SetActive(false);
                }
            }
            else
            {
                idleSeconds += Time.deltaTime;
            }

            // isMovieOn stops SetActive(true) from repeating every frame, and it is cleared only
            // when movement hides the movie.
            if (idleSeconds > WAITTIME && !isMovieOn)
            {
                isMovieOn = true;
                objMovie.SetActive(true);
            }
        }
    }
}
