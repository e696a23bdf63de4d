/*
 * Picks a Low, Medium or High effect quality from the device's hardware. GetQuality returns what
 * ApproxQuality computes. ApproxQuality compares the GPU fill rate, read or estimated, with a load
 * based on screen pixels to get a level. It then adds the GPU-name offset from AdjustLevel,
 * applies penalties for wide screens and low fill rate, and maps the level to a tier. IsLegacyGPU
 * is a separate yes-or-no check that uses the same memory cutoff and digit parsing.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class MwQualityCheck {
	private const float minAcceptableFramerate = 30.0f;
	
	public MwQualityCheck()
	{
	}
	
	public static EffQuality GetQuality()
	{
		EffQuality ret = EffQuality.High;
		
		ret = ApproxQuality();
		
		return ret;
	}
	
	static EffQuality ApproxQuality()
	{
		int gpuFillrate = SystemInfo.graphicsPixelFillrate;
		int gpuShaderLevel = SystemInfo.graphicsShaderLevel;
		int gpuMemorySize = SystemInfo.graphicsMemorySize;
		int cpuCores = SystemInfo.processorCount;

		// A negative fill rate means Unity could not report one, so it is estimated. Shader level
		// 30, four cores and 256 MB give 3000 × 2 = 6000, and the memory size leaves it unchanged.
		if (gpuFillrate < 0)
		{
			if (gpuShaderLevel < 10)
			{
				gpuFillrate = 1000;
			}
			else if (gpuShaderLevel < 20)
			{
				gpuFillrate = 1300;
			}
			else if (gpuShaderLevel < 30)
			{
				gpuFillrate = 2000;
			}
			else
			{
				gpuFillrate = 3000;
			}
			
			if (cpuCores >= 6)
			{
				gpuFillrate *= 3;
			}
			else if (cpuCores >= 3)
			{
				gpuFillrate *= 2;
			}
			
			if (gpuMemorySize >= 512)
			{
				gpuFillrate *= 2;
			}
			else if (gpuMemorySize <= 128)
			{
				gpuFillrate /= 2;
			}
		}

		// On a 1280×720 screen the load is (921600 + 384000) × 30e-6 ≈ 39.2. Fill rate 6000 is
		// above 39.2 × 130 ≈ 5092 and within 39.2 × 200 ≈ 7834, so the loop stops at level 4. That
		// device ends as High, because AdjustLevel gives 0 and 6000 is not below 6000.
		float pixelLoad = (Screen.width * Screen.height + 800 * 480) * 30e-6f;
		float [] rateArray = { 5, minAcceptableFramerate, 80, 130, 200, 320 };

		int level = 0;
		for(; level < QualitySettings.names.Length - 1; ++level)
		{
			if (gpuFillrate <= pixelLoad * rateArray[level])
			{
				break;
			}
		}

		EffQuality retQuality = EffQuality.Low;
		
		level += AdjustLevel();
		
		if (Screen.width > 1920)
		{
			--level;
		}
		
		if (gpuFillrate < 6000)
		{
			--level;
		}

		// Levels 1 and below give Low, 2 and 3 give Medium, and 4 or more give High.
		if (level < 1)
		{
			level = 1;
		}
		if (level >= 4)
		{
			retQuality = EffQuality.High;
		}
		else if (level >= 2)
		{
			retQuality = EffQuality.Medium;
		}

		return retQuality;
	}
	
	public static bool IsLegacyGPU()
	{
		if(SystemInfo.systemMemorySize < 1000)
		{
			return true;
		}
		
		bool lowGrade = false;
		
		string deviceName = SystemInfo.graphicsDeviceName;

		Match match;
		int gpuModelIndex;

		// Mali-T is tested before Mali- because every Mali-T name also contains Mali-. Only the
		// other Mali parts count as low grade.
		if (deviceName.Contains("Mali-T"))
		{
		}
		else if (deviceName.Contains("Mali-"))
		{
			lowGrade = true;
		}
		else if (deviceName.Contains("SGX"))
		{
			// The first run of digits is taken as the model number, so "PowerVR SGX 540" reads 540
			// and is low grade.
			match = Regex.Match(deviceName, @"[0-9]+");
			if (match.Success && int.TryParse(match.Value, out gpuModelIndex) && gpuModelIndex <= 540)
			{
				lowGrade = true;
			}
		}
		else if (deviceName.Contains("Adreno"))
		{
			match = Regex.Match(deviceName, @"[0-9]+");
			if (match.Success && int.TryParse(match.Value, out gpuModelIndex) && gpuModelIndex <= 230)
			{
				lowGrade = true;
			}
		}
		
		return lowGrade;
	}
	
	public static int AdjustLevel()
	{
		
		if(SystemInfo.systemMemorySize < 1000)
		{
			return -1;
		}
		
		int adjustLevel = 0;
		
		string deviceName = SystemInfo.graphicsDeviceName;

		Match match;
		int gpuModelIndex;

		if (deviceName.Contains("Mali-"))
		{
		}
		else if (deviceName.Contains("Mali-T"))
		{
		}
		else if (deviceName.Contains("PowerVR"))
		{
			// For SGX, a model of 540 or lower gives -1 and 544 or higher gives +1, while 541 to
			// 543 stay at 0. Other PowerVR names need 6400 or higher for +1.
			match = Regex.Match(deviceName, @"[0-9]+");
			if (match.Success && int.TryParse(match.Value, out gpuModelIndex))
			{
				if (deviceName.Contains("SGX"))
				{
					if (gpuModelIndex <= 540)
					{
						adjustLevel = -1;
					}
					else if (gpuModelIndex >= 544)
					{
						adjustLevel = 1;
					}
				}
				else
				{
					if (gpuModelIndex >= 6400)
					{
						adjustLevel = 1;
					}
				}
			}
		}
		else if (deviceName.Contains("Adreno"))
		{
			// For Adreno, a model of 230 or lower gives -1 and 320 or higher gives +1. Models in
			// between give 0.
			match = Regex.Match(deviceName, @"[0-9]+");
			if (match.Success && int.TryParse(match.Value, out gpuModelIndex))
			{
				if (gpuModelIndex <= 230)
				{
					adjustLevel = -1;
				}
				else if (gpuModelIndex >= 320)
				{
					adjustLevel = 1;
				}
			}
		}

		return adjustLevel;
	}
}
