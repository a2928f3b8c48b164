// Stand-in for the host scheduling engine's option list (the engine is a desktop program that is
// not here): it holds the options an algorithm adds, with their values, titles and defaults.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ScheduleDataModel;

namespace ScheduleEngine
{
    public class ScheduleOptionValue : IScheduleOptionValue
    {
        public ScheduleOptionValue(string name, string title, string value)
        {
            Name = name;
            Title = title;
            Value = value;
        }

        public string Name { get; set; }
        public string Title { get; set; }
        public string Value { get; set; }
    }

    public class ScheduleOptionValueList : IScheduleOptionValueList
    {
        public readonly List<ScheduleOptionValue> Items = new List<ScheduleOptionValue>();

        public void AddScheduleOptionValue(string Name, string Title, string Value)
        {
            Items.Add(new ScheduleOptionValue(Name, Title, Value));
        }

        public IScheduleOptionValue GetScheduleOptionValue(int index)
        {
            return Items[index];
        }

        public int ScheduleOptionValueCount
        {
            get { return Items.Count; }
        }
    }

    public class ScheduleOption : IScheduleOption
    {
        private readonly ScheduleOptionValueList values = new ScheduleOptionValueList();

        public ScheduleOption(string name, string title, string defaultValue, TValueType valueType)
        {
            Name = name;
            Title = title;
            DefaultValue = defaultValue;
            ValueType = valueType;
        }

        public string Name { get; private set; }
        public string Title { get; private set; }
        public string DefaultValue { get; private set; }
        public TValueType ValueType { get; private set; }
        public List<ScheduleOptionValue> Values
        {
            get { return values.Items; }
        }

        public IScheduleOptionValueList ScheduleOptionValueList
        {
            get { return values; }
        }
    }

    public class ScheduleOptionList : IScheduleOptionList
    {
        public readonly List<ScheduleOption> Items = new List<ScheduleOption>();

        /// <summary>
        /// The engine's version; NetVersiyonNoBuyukIkili asks whether it is above a given one.
        /// </summary>
        public Version EngineVersion = new Version(9, 1, 0);

        public void AddScheduleOption(string Name, string Title, string DefaultValue, TValueType ValueType)
        {
            Items.RemoveAll(x => x.Name == Name);
            Items.Add(new ScheduleOption(Name, Title, DefaultValue, ValueType));
        }

        public IScheduleOption GetScheduleOption(int index)
        {
            return Items[index];
        }

        public IScheduleOption GetScheduleOptionByName(string Name)
        {
            return Items.FirstOrDefault(x => x.Name == Name);
        }

        public bool NetVersiyonNoBuyukIkili(int Major, int Minor, int Build)
        {
            return EngineVersion > new Version(Major, Minor, Build);
        }

        public int ScheduleOptionCount
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// The list the engine hands to a run: each option holds one value, the chosen one (a
        /// combo box's Name, any other option's Value), from the given choices or the default.
        /// </summary>
        public ScheduleOptionList WithChosenValues(IDictionary<string, string> choices)
        {
            ScheduleOptionList result = new ScheduleOptionList();
            foreach (ScheduleOption option in Items)
            {
                string value;
                if (choices == null || !choices.TryGetValue(option.Name, out value))
                {
                    value = option.DefaultValue;
                }
                result.AddScheduleOption(option.Name, option.Title, option.DefaultValue, option.ValueType);
                if (!string.IsNullOrEmpty(value))
                {
                    result.Items.Last().ScheduleOptionValueList.AddScheduleOptionValue(value, option.Values.Where(x => x.Name == value).Select(x => x.Title).FirstOrDefault(), value);
                }
            }
            return result;
        }

        /// <summary>
        /// Hands the list over as a COM object, as the engine does: a runtime callable wrapper
        /// around the COM callable wrapper of this list.
        /// </summary>
        public IScheduleOptionList AsComObject()
        {
            IntPtr unknown = Marshal.GetIUnknownForObject(this);
            try
            {
                return (IScheduleOptionList)Marshal.GetTypedObjectForIUnknown(unknown, typeof(ComScheduleOptionList));
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }
    }

    [ComImport, Guid("0C5E3B7A-6F1D-4C8E-9A2B-3D4E5F607182")]
    public class ComScheduleOptionList
    {
    }
}
