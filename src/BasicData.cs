/*
 * Loads rows of tab-separated config text into objects by matching header column names to public
 * fields through reflection. loadConfigObj splits the text into lines and takes the second line as
 * the column names. It creates one T per following line and hands each row to parseObject, which
 * calls setAttributeValue for every named column. setAttributeValue converts the cell text
 * according to the field's declared type and logs conversion errors instead of throwing them, so a
 * bad cell leaves its field unchanged and loading continues.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Globalization;
using System.Collections.Generic;

namespace NORDEREN
{

    /// <summary>
    /// Base record for config rows; subclasses add public fields whose names must match the column
    /// headers for loadConfigObj to fill them.
    /// </summary>
    public class BasicData
    {
        [ConfigData]
        public int id;
        [ConfigData]
        public string name;
        [ConfigData]
        public string des;

        public BasicData()
        {

        }

        /// <summary>
        /// Builds a plain BasicData whatever the runtime type and copies only the three base
        /// fields, so subclasses override it to keep their own type and fields.
        /// </summary>
        public virtual BasicData Clone()
        {
            BasicData data = new BasicData();
            data.id = this.id;
            data.name = this.name;
            data.des = this.des;

            return data;
        }

        /// <summary>
        /// Returns the zero vector unless the array holds exactly two values, so null or
        /// wrong-length input never throws.
        /// </summary>
        public Vector2 SwitchToVector2(float[] array)
        {
            Vector2 pos = new Vector2();
            if (array != null && array.Length == 2)
            {
                pos = new Vector2(array[0], array[1]);
            }
            return pos;
        }

        public Vector3 SwithToVector3(float[] array)
        {
            Vector3 pos = new Vector3();
            if (array != null && array.Length == 3)
            {
                pos = new Vector3(array[0], array[1], array[2]);
            }
            return pos;
        }

        /// <summary>
        /// Pairs names and values by index while walking the values array; empty header cells are
        /// skipped, and the name and cell are trimmed before assignment.
        /// </summary>
        public static BasicData parseObject(BasicData instance, string[] names, string[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (names[i].Length > 0)
                {
                    instance.setAttributeValue(names[i].Trim(), values[i].Trim());
                }
            }

            return instance;
        }

        public static List<T> loadConfigObj<T>(string content) where T : BasicData
        {
            Debug.Log("loading config:" + typeof(T).Name);
            // Both separators together with RemoveEmptyEntries make CRLF and LF files split the
            // same way and drop blank lines. The first line is not read, and rows start at the
            // third, so "Desc\nid\tname\n1\tSword" yields one object with id 1 and name "Sword".
            string[] contents = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            string[] names = contents[1].Split(new string[] { "\t" }, StringSplitOptions.None);

            List<T> collect = new List<T>(contents.Length - 2);

            for (int i = 2; i < contents.Length; i++)
            {
                if (contents[i].Length < 1) break;
                string[] values = contents[i].Split(new string[] { "\t" }, StringSplitOptions.None);
                T instance = null;

                // Activator.CreateInstance<T> needs a public parameterless constructor on T.
                instance = Activator.CreateInstance<T>();
                parseObject(instance, names, values);

                collect.Add(instance);
            }
            return collect;
        }

        /// <summary>
        /// Looks up a public instance field by its exact name and writes the parsed value; any
        /// exception, including a parse failure, is caught and logged with the name and value.
        /// </summary>
        public void setAttributeValue(string name, string value)
        {
            try
            {
                FieldInfo fieldinfo = this.GetType().GetField(name);
                if (fieldinfo == null)
                {
                    Debug.Log(name);
                
                }
                Type ft = fieldinfo.FieldType;

                if (ft == typeof(int) && value.Length > 0)
                {
                    fieldinfo.SetValue(this, int.Parse(value));
                }
                else if (ft == typeof(long) && value.Length > 0)
                {
                    fieldinfo.SetValue(this, long.Parse(value));
                }
                else if (ft == typeof(bool) && value.Length > 0)
                {
                    fieldinfo.SetValue(this, bool.Parse(value));
                }
                else if (ft == typeof(float) && value.Length > 0)
                {
                    // Floats and doubles use the invariant culture, so "1.5" parses the same
                    // whatever the device locale.
                    fieldinfo.SetValue(this, float.Parse(value, CultureInfo.InvariantCulture));
                }
                else if (ft == typeof(double) && value.Length > 0)
                {
                    fieldinfo.SetValue(this, double.Parse(value, CultureInfo.InvariantCulture));
                }
                else if (ft == typeof(string) && value.Length > 0)
                {
                    fieldinfo.SetValue(this, value);
                }
                else if (ft == typeof(int[]) && value.Length > 0)
                {
                    // List cells are bracketed, and Substring drops the first and last characters,
                    // so "[1,2,3]" becomes "1,2,3" and then three ints. An empty element such as
                    // "[1,,3]" leaves count at 2 of 3, so the field is not set; "[]" splits to one
                    // empty element and is skipped the same way.
                    string[] array = value.Substring(1, value.Length - 2).Split(new char[] { ',' });
                    if (array != null && array.Length > 0)
                    {
                        int count = 0;
                        int[] values = new int[array.Length];
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array[i].Length > 0)
                            {
                                values[i] = int.Parse(array[i]);
                                count += 1;
                            }
                        }
                        if (count == array.Length) fieldinfo.SetValue(this, values);
                    }
                }
                else if (ft.IsEnum && value.Length > 0)
                {
                    fieldinfo.SetValue(this, Enum.Parse(ft, value));
                }
                else if (ft == typeof(float[]) && value.Length > 0)
                {
                    string[] array = value.Substring(1, value.Length - 2).Split(new char[] { ',' });
                    if (array != null && array.Length > 0)
                    {
                        int count = 0;
                        float[] values = new float[array.Length];
                        for (int i = 0; i < array.Length; i++)
                        {
                            if (array[i].Length > 0)
                            {
                                values[i] = float.Parse(array[i], CultureInfo.InvariantCulture);
                                count += 1;
                            }
                        }
                        if (count == array.Length) fieldinfo.SetValue(this, values);
                    }
                }
                else if (ft == typeof(string[]) && value.Length > 0)
                {
                    // Elements are stored as split, without trimming, and "[]" gives a one-element
                    // array holding an empty string.
                    string[] array = value.Substring(1, value.Length - 2).Split(new char[] { ',' });
                    if (array != null && array.Length > 0)
                    {
                        fieldinfo.SetValue(this, array);
                    }
                }
                else
                {
                    // An empty cell fails every branch's length check and lands here, so its field
                    // stays unchanged.
                    Debug.LogError("Error FieldType !!! name = " + name + ",value = " + value);
                }
            }
            catch (Exception exc)
            {
                Debug.LogError(exc.Message + ",name=" + name + ",value=" + value);
            }
        }
    }
}
