/*
 * Keeps the player's audio, control and camera settings as one shared instance, which loads them
 * from a binary file in the persistent data folder when it is created. Load reads a header string
 * and a version number, then reads only the fields that version wrote, so older files keep
 * defaults for newer settings. Save always writes the full current layout and marks the loaded
 * version as current. Float settings are stored as whole percentages.
 */
using UnityEngine;
using System.IO;
using System;

public class Options
{
    public enum ENEMY_AP_SIDE
    {
        RIGHT,
        LEFT,
        TOP,
        BOTTOM
    }

    public enum CAMERA_VIEW
    {
        THIRD_VIEW,
        FIRST_VIEW
    }

    private const string FILENAME = "option";
    public int LOADED_VERSION;
    private string FILENAME_WITH_PATH;

    private float mMusicVolume = 1.0f;
    private float mSFXVolume = 1.0f;
    private float mAimSen = 0.5f;
    private float mStickSize = 0.5f;
    private bool mIsInvertVerticalLook = false;
    private ENEMY_AP_SIDE mEnemyAPSide = ENEMY_AP_SIDE.RIGHT;
    private CAMERA_VIEW mCameraView = CAMERA_VIEW.THIRD_VIEW;

    /// <summary>
    /// Raise this whenever Save gains a field, and guard the matching read in Load with the new
    /// number so older files still parse.
    /// </summary>
    private static readonly int VERSION = 8;
    private static readonly string HEADER = "CLOP";

    public float MusicVolume
    {
        get
        {
            return mMusicVolume;
        }
        set
        {
            // Clamp01 keeps every float setting in 0..1, including values read from a file, so 1.7
            // becomes 1.
            mMusicVolume = Mathf.Clamp01(value);
        }
    }

    public float SFXVolume
    {
        get
        {
            return mSFXVolume;
        }
        set
        {
            mSFXVolume = Mathf.Clamp01(value);
        }
    }

    public float AimSensitivity
    {
        get
        {
            return mAimSen;
        }
        set
        {
            mAimSen = Mathf.Clamp01(value);
        }
    }

    public float StickSize
    {
        get
        {
            return mStickSize;
        }
        set
        {
            mStickSize = Mathf.Clamp01(value);
        }
    }

	public bool IsInvertVerticalLook
    {
        get
        {
            return mIsInvertVerticalLook;
        }
        set
        {
            mIsInvertVerticalLook = value;
        }
    }

	public ENEMY_AP_SIDE EnemyAPSide
    {
        get
        {
            return mEnemyAPSide;
        }
        set
        {
            mEnemyAPSide = value;
        }
    }

    public CAMERA_VIEW CameraView
    {
        get
        {
            return mCameraView;
        }
        set
        {
            mCameraView = value;
        }
    }

    private Options()
    {
        Init();
    }

    void Init()
    {
        FILENAME_WITH_PATH = Application.persistentDataPath + "/" + FILENAME;
        Load();
    }

    /// <summary>
    /// A missing file is created with defaults through Save. A read error, a bad header or a
    /// version newer than VERSION is only logged; fields read before that point keep their new
    /// values and the rest keep their defaults.
    /// </summary>
    void Load()
    {
        if (File.Exists(FILENAME_WITH_PATH))
        {
            BinaryReader reader = new BinaryReader(new FileStream(FILENAME_WITH_PATH, FileMode.Open));
            try
            {
                if (reader.ReadString() != HEADER)
                {
                    throw new Exception("Invalid header.");
                }

                LOADED_VERSION = reader.ReadInt32();
                if (LOADED_VERSION > VERSION)
                {
                    throw new Exception("Invalid version number.");
                }

				// A version 1 file holds one int here that is read and discarded so the stream
				// stays aligned for later reads.
				int temp = 0;
				// Version 1.
				if(LOADED_VERSION == 1)
				{
					temp = reader.ReadInt32();
				}

                // Version 2.
                if (LOADED_VERSION > 1)
                {
                    // Volumes are stored as percentages, so a stored 75 reads back as 0.75.
                    MusicVolume = (float)reader.ReadInt32() / 100.0f;
					SFXVolume = (float)reader.ReadInt32() / 100.0f;
                }

                // Version 3.
                if (LOADED_VERSION > 2)
                {
                    StickSize = (float)reader.ReadInt32() / 100.0f;
                }

                // Version 4.
                if (LOADED_VERSION > 3)
                {
                    IsInvertVerticalLook = reader.ReadBoolean();
                }

                // Version 6.
                if (LOADED_VERSION >= 6)
                {
                    AimSensitivity = (float)reader.ReadInt32() / 100.0f;
                }

                // Version 7.
                if (LOADED_VERSION >= 7)
                {
                    EnemyAPSide = (ENEMY_AP_SIDE)reader.ReadInt32();
                }

                // Version 8.
                if (LOADED_VERSION >= 8)
                {
                    CameraView = (CAMERA_VIEW)reader.ReadInt32();
                }
            }
            catch (Exception e)
            {
				Debug.Log(e.Message);
            }
            finally
            {
                reader.Close();
            }
        }
        else
        {
            Save();
        }
    }

    public void Save()
    {
        BinaryWriter writer = new BinaryWriter(new FileStream(FILENAME_WITH_PATH, FileMode.Create));

        writer.Write(HEADER);
        writer.Write(VERSION);

        // The cast truncates rather than rounds: 0.999 is saved as 99 and loads as 0.99. The write
        // order must match the read order in Load field for field.
        writer.Write((int)(mMusicVolume * 100));
        writer.Write((int)(mSFXVolume * 100));
        writer.Write((int)(mStickSize * 100));
        writer.Write(mIsInvertVerticalLook);
        writer.Write((int)(mAimSen * 100));
        writer.Write((int)(mEnemyAPSide));
        writer.Write((int)(mCameraView));

        writer.Close();

        LOADED_VERSION = VERSION;
    }

    /// <summary>
    /// True for files written at version 4 or older; also true when the header check fails, since
    /// LOADED_VERSION then stays 0.
    /// </summary>
    public bool IsAutoSaveVersion()
    {
        return LOADED_VERSION <= 4;
    }

    /// <summary>
    /// The private constructor and this static field make Options a single shared instance; the
    /// runtime initializes it once, and that is when the file is loaded.
    /// </summary>
    class Nested
    {
        internal static readonly Options instance = new Options();
    }

    public static Options Instance
    {
        get
        {
            return Nested.instance;
        }
    }
}
