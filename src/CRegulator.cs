using UnityEngine;

/// <summary>
/// 주기(duringTime)마다 true 를 리턴 한다(주로 call-back 에 사용됨)
/// </summary>
public class CRegulator
{
    private float m_updateTime;	//업데이트 주기
    private float m_time;		//누적될 현재 시간
    private bool m_pause;		//정지여부

    public CRegulator()
    {
        SetTime(0f);
        m_pause = false;
    }

    public CRegulator(float duringTime)
    {
        SetTime(duringTime);
        m_pause = false;
    }


    /// <summary>
    /// 레귤레이터를 잠시 일지정지 시킨다.
    /// </summary>
    public void SetPause(bool pause)
    {
        m_pause = pause;
    }

    /// <summary>
    /// 레귤레이터가 일지정지 상태 인지 반환
    /// </summary>
    public bool GetPause()
    {
        return m_pause;
    }


    /// <summary>
    /// 레귤레이터의 주기 설정( 재설정 주는 것 이므로 누적된 현재 시간을 0으로 초기화 해준다.)
    /// </summary>
    public void SetTime(float duringTime)
    {
        m_updateTime = duringTime;
        m_time = 0f;
    }


    /// <summary>
    /// 레귤레이터의 주기 반환
    /// </summary>
    public float GetTime()
    {
        return m_updateTime;
    }

    /// <summary>
    /// 레귤레이터의 주기 시간을 add time 만큼 추가로 늘려 준다( 늘릴 때 마다 누적된 시간을 초기화 하지는 않는다. )
    /// </summary>
    public void AddUpdateTime(float time)
    {
        m_updateTime += time;
    }

    /// <summary>
    /// 누적된 현재 시간 반환
    /// </summary>
    public float GetAccumTime()
    {
        return m_time;
    }

    /// <summary>
    /// 레귤레이터가 정지 상태가 아니고 누적된 현재 시간이 주기 보다 클 경우 true, 나머지는 false
    /// </summary>
    public bool Update(float elapsedTime)
    {
        if (m_pause)
        {
            return false;
        }

		if (m_time > m_updateTime)
        {
            m_time = 0.0f;
            return true;
        }
        m_time += elapsedTime;

        return false;
    }
}
