/*
 * Tracks the frame rate for one level section and writes it to a binary file. It waits until a
 * named current section exists, then samples fps on every Update. Every half second it packs a
 * 28-byte sample of average, min and max fps, Lemmy's section-local position and the time. When
 * the section disappears or SaveAndClose is called, it writes all samples end to end and then
 * flags itself closed so its owner drops it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;

public class PerformanceMetricsRecord
{
    private const float RECORD_INTERVAL = 0.5f;

    public bool hasClosed = false;

    enum State
    {
        WAIT_FOR_NEW_LEVELSECTION,
        RECORDING,
        SAVE_STATS,
        CLOSING
    };

    private State _state;

    private float _avgFps = 0.0f;

    private float _fpsMin = 9999.0f;
    private float _fpsMax = 0.0f;

    private float _timer = 0.0f;

    private string _sectionID = null;

    private List<PerfMetrics> _segmentMetrics = new List<PerfMetrics>(0);

    public PerformanceMetricsRecord()
    {
        _state = State.WAIT_FOR_NEW_LEVELSECTION;
    }

    public void Update()
    {
        switch (_state)
        {
            case State.WAIT_FOR_NEW_LEVELSECTION:
                // Recording starts only once a section exists and has a non-empty name, since the
                // name becomes part of the file name.
                if ((ElvaRen.LevelSections.LevelSection.CurrentSection != null) && (!String.IsNullOrEmpty(ElvaRen.LevelSections.LevelSection.CurrentSection.name)))
                {
                    // we are in a new level section
                    _sectionID = ElvaRen.LevelSections.LevelSection.CurrentSection.name;
                    _state     = State.RECORDING;
                }
                break;
            case State.RECORDING:
                // check if level section is still alive, if not exit
                if (ElvaRen.LevelSections.LevelSection.CurrentSection == null)
                {
                    _state = State.SAVE_STATS;
                    return;
                }

                // first get data
                _avgFps = (_avgFps + TimeUtils.fps) * 0.5f;
                // The average above is a running blend rather than a mean, with each frame halving
                // the weight of older values, so an average of 60 followed by a 30 fps frame gives
                // 45; min and max track the extremes since the last sample.
                _fpsMin = (_fpsMin < TimeUtils.fps) ? _fpsMin : TimeUtils.fps;
                _fpsMax = (_fpsMax > TimeUtils.fps) ? _fpsMax : TimeUtils.fps;

                // Update time and then update if we need to record data
                _timer += Time.deltaTime;
                // Example: at 60 fps the timer passes 0.5 after about 31 frames; it then resets to
                // 0, dropping any overshoot.
                if (_timer > RECORD_INTERVAL)
	            {
                    _segmentMetrics.Add(UpdateRecord());                    
                    _fpsMin = 9999.0f;
                    // Max resets to -9999 here while the field starts at 0; either way the next
                    // frame's fps replaces it.
                    _fpsMax = -9999.0f;
                    _timer = 0.0f;
	            }

                break;
            case State.SAVE_STATS:
                // SAVE_STATS lasts exactly one Update before CLOSING, and CLOSING sets hasClosed
                // on the following Update. A section's record is written to the persistent data path.
                if (RecordingIsValid())
                {
                    File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "PerformanceMetrics_" + _sectionID + ".bytes"), MetricsToBytes());
                }
                _state = State.CLOSING; 
                break;
            case State.CLOSING:
                hasClosed = true;
                break;

        }
    }

    public void SaveAndClose()
    {
        // Forces the save path on the next Update whatever the current state, even while still
        // waiting for a section.
        _state = State.SAVE_STATS;
    }

    private PerfMetrics UpdateRecord()
    {
        PerfMetrics metrics = new PerfMetrics()
        {
            fps = _avgFps,            
            position = ElvaRen.LevelSections.LevelSection.CurrentSection.transform.InverseTransformPoint(Lemmy.Instance.transform.position),
            fpsMin = _fpsMin,
            fpsMax = _fpsMax,
            
            bytes = new byte[28] //7 pr entry * sizeof(float) = 28byte
        };
        // These seven floats, in this order, form each 28-byte block; BlockCopy copies their raw
        // bytes in the platform's byte order.
        float[] entry = { metrics.fps, metrics.fpsMin, metrics.fpsMax, metrics.position.x, metrics.position.y, metrics.position.z, Time.time };
        System.Buffer.BlockCopy(entry, 0, metrics.bytes, 0, metrics.bytes.Length);
        return metrics;
    }

    public bool RecordingIsValid()
    {
        // A record is valid once a section name was captured; one closed while still waiting
        // writes no file.
        return !(_sectionID == null);
    }

    private byte[] MetricsToBytes()
    {
        int blockSize = 28; //7 pr entry * sizeof(float) = 28byte
        // Blocks are joined with no header, so the file is 28 bytes times the sample count, and
        // zero samples give an empty file.
        byte[] bytes = new byte[blockSize * _segmentMetrics.Count];

        int bytePosition = 0;
        for (int i = 0; i < _segmentMetrics.Count; i++)
        {
            System.Buffer.BlockCopy(_segmentMetrics[i].bytes, 0, bytes, bytePosition, blockSize);
            bytePosition += blockSize;
        }

        return bytes;
    }


}
