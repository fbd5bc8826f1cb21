using UnityEngine;
using System.Collections;

/// <summary>
/// Plays animations against real time so they run while Time.timeScale is 0.
/// </summary>
public class CSAnimationEx : MonoBehaviour {
	
    /// <summary>
    /// Play the specified clip and optionally use the time scale.
    /// You will generally only want to re-sample the animation if the Time.timeScale = 0f, otherwise you may end up with overlapping clips.
    /// </summary>
    /// <param name="animation">Animation.</param>
    /// <param name="clipName">Clip name.</param>
    /// <param name="useTimeScale">If set to <c>true</c> use time scale.</param>
    public IEnumerator Play(Animation animation, string clipName, bool useTimeScale)
    {
        // Advances the clip by real elapsed time each frame and samples it manually; looping clips
        // restart at 0, others stop at their length.
        if (!useTimeScale)
        {
            // this is how we'll sample the clip normally
            AnimationState _currState = animation[clipName];
            bool isPlaying = true;
            float _startTime     = 0f;
            float _progressTime = 0f;
            float _timeAtLastFrame = 0f;
            float _timeAtCurrentFrame = 0f;
            float deltaTime = 0f;

            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;

            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += deltaTime;
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();

                // At the end of a looping clip the overshoot is dropped, so each loop starts
                // exactly at zero.
                if (_progressTime >= _currState.length){
                    if(_currState.wrapMode != WrapMode.Loop){
                        isPlaying = false;
                    }else{
                        _progressTime = 0;
                    }
                }


                // wait one frame
                yield return new WaitForEndOfFrame();
            }

            yield return null;
        }
        else
        {
            animation.Play(clipName);
        }
    }
}
