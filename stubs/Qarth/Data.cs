// Stand-in for the game framework's data layer, written from its callers: dirty tracking, saved
// data classes as JSON under Application.persistentDataPath, the big-number class and its money
// format, and the Config/*.json tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Qarth
{
    public class DataDirtyRecorder
    {
        public bool isDirty;
    }

    public class DataDirtyHandler
    {
        protected DataDirtyRecorder m_Recorder;

        internal bool isDirty
        {
            get { return m_Recorder != null && m_Recorder.isDirty; }
        }

        public void SetDirtyRecorder(DataDirtyRecorder recorder)
        {
            m_Recorder = recorder;
        }

        public void SetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.isDirty = true;
            }
        }

        public void ResetDataDirty()
        {
            if (m_Recorder != null)
            {
                m_Recorder.isDirty = false;
            }
        }
    }

    public abstract class IDataClass : DataDirtyHandler
    {
        public abstract void InitWithEmptyData();

        public virtual void OnDataLoadFinish()
        {
        }
    }

    /// <summary>
    /// Loads T from &lt;persistentDataPath&gt;/&lt;T&gt;.json on first use, or starts it empty.
    /// </summary>
    public static class DataClassHandler<T> where T : IDataClass, new()
    {
        static T s_Data;

        static DataClassHandler()
        {
            Engine.OnReset(() => s_Data = null);
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json"); }
        }

        public static T data
        {
            get
            {
                if (s_Data == null)
                {
                    if (File.Exists(FilePath))
                    {
                        s_Data = JsonSerializer.Deserialize<T>(File.ReadAllText(FilePath), TableLoader.Options);
                        s_Data.OnDataLoadFinish();
                    }
                    else
                    {
                        s_Data = new T();
                        s_Data.InitWithEmptyData();
                    }
                }
                return s_Data;
            }
        }

        /// <summary>
        /// Writes the data when its recorder is dirty.
        /// </summary>
        public static void Save()
        {
            if (s_Data == null || !s_Data.isDirty)
            {
                return;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_Data, TableLoader.Options));
            s_Data.ResetDataDirty();
        }
    }

    /// <summary>
    /// A whole number of any size. There is no == overload: callers test it against null.
    /// </summary>
    public class BigInteger
    {
        readonly System.Numerics.BigInteger m_Value;

        public BigInteger(string value)
        {
            System.Numerics.BigInteger.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out m_Value);
        }

        BigInteger(System.Numerics.BigInteger value)
        {
            m_Value = value;
        }

        internal System.Numerics.BigInteger value
        {
            get { return m_Value; }
        }

        public static implicit operator BigInteger(int value)
        {
            return new BigInteger(value);
        }

        public static implicit operator BigInteger(long value)
        {
            return new BigInteger(value);
        }

        public static BigInteger operator +(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value + b.m_Value);
        }

        public static BigInteger operator -(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value - b.m_Value);
        }

        public static BigInteger operator *(BigInteger a, BigInteger b)
        {
            return new BigInteger(a.m_Value * b.m_Value);
        }

        public static bool operator <(BigInteger a, BigInteger b)
        {
            return a.m_Value < b.m_Value;
        }

        public static bool operator >(BigInteger a, BigInteger b)
        {
            return a.m_Value > b.m_Value;
        }

        public static bool operator <=(BigInteger a, BigInteger b)
        {
            return a.m_Value <= b.m_Value;
        }

        public static bool operator >=(BigInteger a, BigInteger b)
        {
            return a.m_Value >= b.m_Value;
        }

        public override string ToString()
        {
            return m_Value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public static class StringHelper
    {
        static readonly string[] s_Units = { "", "K", "M", "B", "T" };

        /// <summary>
        /// 1234 gives "1.23K", then M, B and T; below 1000 the plain number.
        /// </summary>
        public static string FormatBigMoney(BigInteger money)
        {
            double d = (double)money.value;
            int unit = 0;
            while (Math.Abs(d) >= 1000 && unit < s_Units.Length - 1)
            {
                d /= 1000;
                unit++;
            }
            if (unit == 0)
            {
                return money.ToString();
            }
            return (Math.Truncate(d * 100) / 100).ToString("0.##", CultureInfo.InvariantCulture) + s_Units[unit];
        }
    }

    /// <summary>
    /// Reads Config/&lt;name&gt;.json from the program's folder.
    /// </summary>
    public static class TableLoader
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static T Load<T>(string name)
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Config", name + ".json")), Options);
        }
    }

    public static class TDConstTable
    {
        static readonly Dictionary<string, string> s_Data = TableLoader.Load<Dictionary<string, string>>("const");

        public static string QueryString<T>(T key, string defaultValue = "")
        {
            string value;
            return s_Data.TryGetValue(key.ToString(), out value) ? value : defaultValue;
        }

        public static float QueryFloat<T>(T key, float defaultValue = 0)
        {
            string value;
            return s_Data.TryGetValue(key.ToString(), out value) ? (float)Helper.String2Double(value) : defaultValue;
        }
    }

    public static class TDLanguageTable
    {
        static readonly Dictionary<string, string> s_Data = TableLoader.Load<Dictionary<string, string>>("language");

        /// <summary>
        /// The text for a key, or the key itself when the table has none.
        /// </summary>
        public static string Get(string key)
        {
            string value;
            return s_Data.TryGetValue(key, out value) ? value : key;
        }
    }
}
