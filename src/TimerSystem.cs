/*
 * Runs callbacks after a delay, counted in milliseconds of game time or real time or in frames,
 * and tracks each task by an integer id kept in tidList. New tasks go to pending lists that join
 * the live lists at the start of the next check, and Replace and Delete search both the live and
 * the pending lists. Each Update checks time tasks, then frame tasks, then frees the ids of tasks
 * that finished during that pass. The task classes run their callback, count down their runs and
 * push their deadline forward by one interval.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


// 定时器系统就是产生一个ID，回调 ，间隔时间


public class PETimeTask
{
    public int id;
    /// <summary>
    /// Absolute deadline in milliseconds on the clock chosen by isRealtime.
    /// </summary>
    public float destTime;
    /// <summary>
    /// Interval in milliseconds added to destTime after each run.
    /// </summary>
    public float dest;
    public Action callBack;
    /// <summary>
    /// Runs left; 0 means repeat indefinitely.
    /// </summary>
    public int count;
    public bool isRealtime = false; //是否是真实时间的计时
    public PETimeTask(int id, Action callBack, float dest, float destTime, int count, bool isRealtime)
    {
        this.id = id;
        this.callBack = callBack;
        this.dest = dest;
        this.destTime = destTime;
        this.count = count;
        this.isRealtime = isRealtime;
    }
    /// <summary>
    /// Returns true when the task is done and should be removed; a null callback counts as done at
    /// once.
    /// </summary>
    public bool CallCallBack()
    {
        if (callBack == null)
        {
            Debug.Log("定时任务的回调为空");
            return true;
        }
        try
        {
            callBack();
        }
        catch (Exception e)
        {
            // A throwing callback is logged and still counts as a run, so it cannot stop the rest
            // of the pass.
            Debug.Log("调用定时任务回调出错...:" + e.ToString());
        }
        // Example: count 3 runs, drops to 2 and reschedules; count 1 finishes; count 0 never
        // changes; a negative count keeps falling and never reaches 1, so it also repeats.
        if (count == 1)
        {
            return true;
        }
        else
        if (count != 0)
        {
            count -= 1;
        }
        // Steps from the old deadline rather than from now, so late frames cause no drift:
        // destTime 1000 with dest 500 run at 1030 gives 1500; if several intervals were missed,
        // the task runs once per pass until it catches up.
        destTime += dest;
        return false;
    }
}
public class PEFrameTask
{
    public int id;
    /// <summary>
    /// Absolute frame number, on the Time.frameCount scale, at which the callback is due.
    /// </summary>
    public int destFrame;
    /// <summary>
    /// Frames between runs.
    /// </summary>
    public int dest;
    public Action callBack;
    public int count;
    public PEFrameTask(int id, Action callBack, int dest, int destFrame, int count)
    {
        this.id = id;
        this.callBack = callBack;
        this.dest = dest;
        this.destFrame = destFrame;
        this.count = count;
    }
    /// <summary>
    /// Same rules as the time task, counted in frames.
    /// </summary>
    public bool CallCallBack()
    {
        if (callBack == null)
        {
            Debug.Log("定时任务的回调为空");
            return true;
        }
        try
        {
            callBack();
        }
        catch (Exception e)
        {
            Debug.Log("调用定时任务回调出错...:" + e.ToString());
        }
        if (count == 1)
        {
            return true;
        }
        else
        if (count != 0)
        {
            count -= 1;
        }
        destFrame += dest; //计数到这个时间点的回调
        return false;
    }
}

public class TimerSystem : MonoSingleton<TimerSystem>
{
    /// <summary>
    /// Every id currently issued; GetTid skips these, and entries leave only through a delete or
    /// RecycleTid.
    /// </summary>
    private List<int> tidList = new List<int>();
    /// <summary>
    /// Lock used by GetTid around the id counter.
    /// </summary>
    static readonly string lockObj = "lock";
    /// <summary>
    /// Ids of tasks that finished in this Update, freed after both checks.
    /// </summary>
    private List<int> tempTidList = new List<int>();
    private List<PETimeTask> taskTimeList = new List<PETimeTask>();
    private List<PETimeTask> tempTaskTimeList = new List<PETimeTask>();   //为了解决外部添加的，不在计时器中的任务问题，加一个临时任务队列，
                                                                                                                                                //不让添加任务时添加到任务队列中
    private List<PEFrameTask> taskFrameList = new List<PEFrameTask>();
    /// <summary>
    /// Pending frame tasks, merged at the start of the next CheckFrameTask like the time list.
    /// </summary>
    private List<PEFrameTask> tempTaskFrameList = new List<PEFrameTask>();
    /// <summary>
    /// Last id handed out; the first id issued is 1.
    /// </summary>
    private int tid = 0;

    /// <summary>
    /// Ids are freed only after both checks, so a task added from a callback cannot receive the id
    /// of a task that finished in the same pass.
    /// </summary>
    private void Update()
    {
        CheckTimeTask();
        CheckFrameTask();
        if (tempTidList.Count > 0)
        {
            RecycleTid();
        }
    }
    /// <summary>
    /// 提前循环多余的，不用做判断可以就不做判断
    /// </summary>
    private void CheckTimeTask()
    {
        // Moves pending tasks in first, so a task added during the previous frame can already fire
        // in this pass.
        for (int i = 0; i < tempTaskTimeList.Count; ++i)
        {
            taskTimeList.Add(tempTaskTimeList[i]);
        }
        tempTaskTimeList.Clear();

        // Both clocks are in milliseconds; realtimeSinceStartup keeps running when Time.timeScale
        // is 0, while Time.time follows the scaled game clock.
        float realtime = UnityEngine.Time.realtimeSinceStartup * 1000;
        float curTime = Time.time * 1000;
        //按时间来的

        PETimeTask tempTimeTask;
        // A callback may delete or replace tasks, its own too, so the pass runs over a copy, skips
        // a task that is no longer listed and removes a finished one by reference.
        PETimeTask[] tasks = taskTimeList.ToArray();
        for (int i = 0; i < tasks.Length; i++)
        {
            tempTimeTask = tasks[i];
            if (taskTimeList.Contains(tempTimeTask) && ((tempTimeTask.isRealtime == true && realtime >= tempTimeTask.destTime) ||
                (tempTimeTask.isRealtime == false) && curTime >= tempTimeTask.destTime))
            {
                // The id is freed only when this object is still there to remove; if the callback
                // replaced its own task, the slot holds the new task, Remove fails and the id
                // stays in use for it.
                if (tempTimeTask.CallCallBack() && taskTimeList.Remove(tempTimeTask))
                {
                    tempTidList.Add(tempTimeTask.id);
                }
            }
        }
    }
    /// <summary>
    /// 同上方法，提前循环多余的Task
    /// </summary>
    private void CheckFrameTask()
    {
        for (int i = 0; i < tempTaskFrameList.Count; ++i)
        {
            taskFrameList.Add(tempTaskFrameList[i]);
        }
        tempTaskFrameList.Clear();

        PEFrameTask tempFrameTask;
        PEFrameTask[] tasks = taskFrameList.ToArray();
        for (int i = 0; i < tasks.Length; i++)
        {
            tempFrameTask = tasks[i];
            //按帧率来的
            if (taskFrameList.Contains(tempFrameTask) && Time.frameCount >= tempFrameTask.destFrame)
            {
                if (tempFrameTask.CallCallBack() && taskFrameList.Remove(tempFrameTask))
                {
                    tempTidList.Add(tempFrameTask.id);
                }
            }
        }
    }
    /// <summary>
    /// 添加一个时间任务。
    /// </summary>
    /// <param name="callback">回调</param>
    /// <param name="delay">延迟时间</param>
    /// <param name="count">执行次数，0为无数次，定时轮询，其他为执行次数</param>
    /// <param name="isRealtime">是否是真实时间的计时</param>
    /// <param name="timeUnit">时间单位，默认为秒</param>
    /// <returns>返回一个计时的tid</returns>
    public int AddTimeTask(Action callback, float delay, int count = 1, bool isRealtime = false, PETimeUnity timeUnit = PETimeUnity.Second)
    {
        // Example: delay 2 with Second at Time.time 10 gives dest 2000 and destTime 12000 ms, so a
        // repeating task fires at 12000, 14000 and on.
        delay = TimeUnitConvert(delay, timeUnit);
        float destTime;
        if (isRealtime)
        {
            destTime = UnityEngine.Time.realtimeSinceStartup * 1000.0f + delay;
        }
        else
        {
            destTime = Time.time * 1000.0f + delay;
        }

        int tid = GetTid();
        PETimeTask pet = new PETimeTask(tid, callback, delay, destTime, count, isRealtime);
        // The id is registered at once though the task waits in the pending list, so it can be
        // replaced or deleted before its first check.
        tidList.Add(tid);
        tempTaskTimeList.Add(pet);
        return tid;

    }

    /// <summary>
    /// 替换一个时间任务(用这个操作，要确保是计时任务未销毁且执行的,如果要重新添加建议用添加的方法)
    /// </summary>
    /// <param name="tid">任务ID</param>
    /// <param name="callback">回调</param>
    /// <param name="delay">延迟时间</param>
    /// <param name="count">执行次数</param>
    /// <param name="isRealtime">是否是真实时间的计时</param>
    /// <param name="timeUnit">时间单位</param>
    /// <returns>返回在计时器中替换成功，或是找不到这个ID的计时任务</returns>
    public bool ReplaceTimeTask(int tid, Action callback, float delay, int count = 1, bool isRealtime = false, PETimeUnity timeUnit = PETimeUnity.Second)
    {
        delay = TimeUnitConvert(delay, timeUnit);
        float destTime;
        if (isRealtime)
        {
            destTime = UnityEngine.Time.realtimeSinceStartup * 1000.0f + delay;
        }
        else
        {
            destTime = Time.time * 1000.0f + delay;
        }
        // The replacement keeps the id but restarts the deadline from now with a fresh count.
        PETimeTask pet = new PETimeTask(tid, callback, delay, destTime, count, isRealtime);
        bool isSuccess = false; //是否成功替换，或找到了ID
        for (int i = 0; i < taskTimeList.Count; i++)
        {
            if (taskTimeList[i].id == tid)
            {
                taskTimeList[i] = pet;
                isSuccess = true;
                break;
            }
        }
        // Falls back to the pending list for a task added since the last check; when neither list
        // holds the id, nothing is added.
        if (!isSuccess)
        {
            for (int i = 0; i < tempTaskTimeList.Count; i++)
            {
                if (tempTaskTimeList[i].id == tid)
                {
                    tempTaskTimeList[i] = pet;
                    isSuccess = true;

                    break;
                }
            }
        }
        if (!isSuccess)
        {
            Debug.Log("替换计时任务" + tid + "失败，找不到这个ID的计时任务");
        }
        return isSuccess;
    }
    /// <summary>
    /// 移除一个时间任务，用于在计时未结束就外部销毁的情况
    /// </summary>
    /// <param name="tid">任务ID</param>
    /// <returns>返回有无该ID任务,如果false，表明可能已完成，移除了此任务  </returns>
    public bool DeleteTimeTask(int tid)
    {
        // Also removes the id from tidList so it can be issued again; a task that already finished
        // returns false.
        bool isSuccess = IsContainsAndDel(tid, taskTimeList);
        if (!isSuccess)
        {
            isSuccess = IsContainsAndDel(tid, tempTaskTimeList);
        }
        return isSuccess;
    }

    private bool IsContainsAndDel(int tid, List<PETimeTask> list)
    {
        bool isSuccess = false;
        // Stops at the first match, since GetTid never issues an id that is still in use.
        for (int i = 0; i < list.Count; i++)
        {
            if (tid == list[i].id)
            {
                list.RemoveAt(i);
                for (int k = 0; k < tidList.Count; k++)
                {
                    if (tid == tidList[k])
                    {
                        tidList.RemoveAt(k);
                        break;
                    }
                }
                isSuccess = true;
                break;
            }
        }
        return isSuccess;
    }

    public int AddFrameTask(Action callback, int delay, int count = 1, PETimeUnity timeUnit = PETimeUnity.Second)
    {
        int tid = GetTid();
        // Delay counts frames and timeUnit is ignored. Example: at frame 100 with delay 5 and
        // count 0, the task runs at 105, 110 and on.
        PEFrameTask pet = new PEFrameTask(tid, callback, delay, Time.frameCount + delay, count);//定时xx帧执行的任务
        tidList.Add(tid);
        tempTaskFrameList.Add(pet);
        return tid;

    }

    /// <summary>
    /// 替换一个计帧任务
    /// </summary>
    /// <param name="timeUnit">不用写，写了也没用，判定帧数的每xx帧触发，保留统一</param>
    /// <returns>返回有无ID任务,如果false，表明不存在此任务</returns>
    public bool ReplaceFrameTask(int tid, Action callback, int delay, int count = 1, PETimeUnity timeUnit = PETimeUnity.Second)
    {

        // Like ReplaceTimeTask, the replacement keeps the id and restarts from the current frame.
        PEFrameTask pet = new PEFrameTask(tid, callback, delay, Time.frameCount + delay, count);
        bool isSuccess = false;
        for (int i = 0; i < taskFrameList.Count; i++)
        {
            if (taskFrameList[i].id == tid)
            {
                taskFrameList[i] = pet;
                isSuccess = true;
                break;
            }
        }
        if (!isSuccess)
        {
            for (int i = 0; i < tempTaskFrameList.Count; i++)
            {
                if (tempTaskFrameList[i].id == tid)
                {
                    tempTaskFrameList[i] = pet;
                    isSuccess = true;
                    break;
                }
            }
        }
        if (!isSuccess)
        {
            Debug.Log("替换计时任务" + tid + "失败，找不到这个ID的计时任务");
        }
        return isSuccess;
    }
    public bool DeleteFrameTask(int tid)
    {
        bool isSuccess = IsContainsAndDel(tid, taskFrameList);
        if (!isSuccess)
        {
            isSuccess = IsContainsAndDel(tid, tempTaskFrameList);
        }
        // Unlike DeleteTimeTask, a missing id is logged here.
        if (!isSuccess)
        {
            Debug.Log("删除计帧任务" + tid + "失败，找不到这个ID的计帧任务");
        }
        return isSuccess;

    }

    private bool IsContainsAndDel(int tid, List<PEFrameTask> list)
    {
        bool isSuccess = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (tid == list[i].id)
            {
                list.RemoveAt(i);
                for (int k = 0; k < tidList.Count; k++)
                {
                    if (tid == tidList[k])
                    {
                        tidList.RemoveAt(k);
                        break;
                    }
                }
                isSuccess = true;
                break;
            }
        }
        return isSuccess;
    }

    /// <summary>
    /// Brings every delay to milliseconds, the unit of all deadlines; 1.5 with Minute gives 90000,
    /// and an unknown unit leaves the value as is.
    /// </summary>
    private float TimeUnitConvert(float delay, PETimeUnity timeUnit)
    {
        switch (timeUnit)
        {
            case PETimeUnity.Millisecond:
                break;
            case PETimeUnity.Second:
                delay *= 1000;
                break;
            case PETimeUnity.Minute:
                delay *= 60 * 1000;
                break;
            case PETimeUnity.Hour:
                delay *= 60 * 60 * 1000;
                break;
            case PETimeUnity.Day:
                // 24*60*60*1000 is 86400000, computed as an int well below Int32.MaxValue before
                // the float multiply.
                delay *= 24 * 60 * 60 * 1000;
                break;
            default:
                break;
        }
        return delay;
    }

    private int GetTid()
    {
        lock (lockObj)
        {
            // Counts up and wraps to 0 at Int32.MaxValue, skipping ids still in tidList. Example:
            // with last id 0 and 1, 2 and 3 in use, it returns 4.
            tid += 1;
            bool isCon = false;
            while (true)
            {
                if (tid == Int32.MaxValue)
                {
                    tid = 0;
                }
                isCon = false;
                for (int i = 0; i < tidList.Count; i++)//可能会重复所以循环来取值
                {
                    if (tid == tidList[i])
                    {
                        isCon = true;
                        break;
                    }
                }
                if (!isCon) { break; }
                tid += 1;
            }
        }
        return tid;
    }

    /// <summary>
    /// 回收
    /// </summary>
    private void RecycleTid()
    {
        for (int i = 0; i < tempTidList.Count; ++i)
        {
            if (tidList.Contains(tempTidList[i]))
            {
                tidList.Remove(tempTidList[i]);
            }
        }
        tempTidList.Clear();
    }
}
/// <summary>
/// 时间单位
/// </summary>
public enum PETimeUnity
{
    /// <summary>
    /// TimeUnitConvert scales each member to milliseconds, the unit all deadlines use; Millisecond
    /// passes through unchanged.
    /// </summary>
    Millisecond,
    Second,
    Minute,
    Hour,
    Day
}
