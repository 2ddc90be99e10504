/*
 * Animates a gauge by stretching the object's local X scale from one fill rate to another over a
 * span of real time. Play and PlayCurrent set the rates and the start time, and Update works out
 * the width each frame while playing. An optional callback runs once when the play ends and is
 * then cleared.
 */
using UnityEngine;
using System;

public class MenuSpriteGauge : MonoBehaviour
{
	// ------------------------------------
	// public method

    void Start()
    {
        // The starting scale counts as a full gauge, and rates scale its X against it.
        mSize = transform.localScale;
        mIsPlay = false;
        mBeginRate = 0;
        mEndRate = 0;
        mCurrentRate = 0;
        mBeginTime = 0;
        mPlayTime = 0;
    }
    
    void Update()
    {
        if( mIsPlay ) {
            // Uses realtimeSinceStartup, so the gauge keeps animating when the game's time scale
            // is paused or changed.
            float nowTime = (Time.realtimeSinceStartup - mBeginTime);
            if( mPlayTime < nowTime ) {
                nowTime = mPlayTime = 1.0f;
                mIsPlay = false;

                if( mPlayEndEvent != null )
                {
                    mPlayEndEvent();
                    mPlayEndEvent = null;
                }
            }

            // This is the part of the change done so far, not an absolute rate. Example: begin
            // 0.2, end 0.8, time 1, after 0.5 s gives 0.6 × 0.5 = 0.3, so the width is size.x ×
            // 0.5.
            mCurrentRate = (mEndRate - mBeginRate) * (nowTime / mPlayTime);
            float beginLength = mSize.x * mBeginRate;
            float currentLength = mSize.x * mCurrentRate;
            // The width is held between 1 and the full width, so the gauge never collapses to zero
            // or overshoots.
            float playLength = Mathf.Clamp( beginLength + currentLength, 1.0f, mSize.x );
            transform.localScale = new Vector3(playLength, mSize.y, mSize.z);
        }
    }
    
    // 現在の位置からゲージ描画.
    public void PlayCurrent( float endRate )
    {
        PlayCurrent(endRate, 1.0f);
    }
    public void PlayCurrent( float endRate, float time )
    {
        // Starts from the last target rate, so chained calls carry on from where the previous play
        // was headed.
        Play( mEndRate, endRate, time );
    }
    
    // ゲージ描画.
    public void Play( float beginRate, float endRate )
    {
        Play(beginRate, endRate, 1.0f);
    }
    public void Play( float beginRate, float endRate, float time )
    {
        mIsPlay = true;
        mBeginRate = beginRate;
        mEndRate = endRate;
        mBeginTime = Time.realtimeSinceStartup;
        mPlayTime = time;
    }

    public void SetPlayEndEvent( Action endEvent )
    {
        mPlayEndEvent = endEvent;
    }


    /////////////////////////////////////////.
    // メンバ変数.
    /////////////////////////////////////////.
    private Vector3 mSize;
    private bool mIsPlay;
    private float mBeginRate, mEndRate, mCurrentRate;
    private float mBeginTime, mPlayTime;
    private Action mPlayEndEvent;
}
