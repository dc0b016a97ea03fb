/*
 * Stores named string settings as name=value lines in a .cfg file under
 * Application.persistentDataPath. ConfigItem holds one pair, and ConfigFile keeps the pairs in a
 * hashtable keyed by name. A subclass calls create with a file name: it loads an existing file and
 * then calls reset, or it calls Initialize when there is no file. The protected set overloads
 * write to disk on every change, and the typed getters parse the text on each read.
 */
using System.Collections;
using System;
using System.IO;
using UnityEngine;

public class ConfigItem
{
    private string name;
    private string value;

    public ConfigItem(string name, string value)
    {
        this.name = name;
        this.value = value;
    }

    public void set(string value)
    {
        this.value = value;
    }

    public string get()
    {
        return value;
    }

    public string write()
    {
        // Produces the line format that create parses back: the name, then '=', then the value.
        return name + "=" + value.ToString();
    }
}
public abstract class ConfigFile
{
    private string fileName = string.Empty;
    private string fileSuffix = ".cfg";
    private string filePath = Application.persistentDataPath;
    private Hashtable configHash = new Hashtable();

    public abstract void Initialize();
    public abstract void reset();

    public void create(string configName)
    {
        fileName = configName;

        string FileOrgPath = fileName + fileSuffix;

        FileInfo t = new FileInfo(filePath + "//" + FileOrgPath);
        if (t.Exists)
        {
            StreamReader sr = t.OpenText();
            string line;
            while ((line = sr.ReadLine()) != null)
            {
                // Splits at the first '=', so the line "key=a=b" gives name "key" and value "a=b".
                // Each line must contain '='.
                int pos = line.IndexOf("=");
                string name = line.Substring(0, pos);
                string value = line.Substring(pos + 1, line.Length - pos - 1);

                ConfigItem item = new ConfigItem(name, value);
                // When a name appears more than once in the file, its last value wins.
                if (configHash.Contains(name))
                {
                    configHash[name] = item;
                }
                else
                {
                    configHash.Add(name, item);
                }
            }

            sr.Close();
            sr.Dispose();

            reset();
        }
        else
        {
            Initialize();
        }
    }

    /// <summary>
    /// Adds or updates an entry and rewrites the whole file, but skips the write when the value has
    /// not changed.
    /// </summary>
    protected void set(string name, string value)
    {
        ConfigItem item = null;
        if (!configHash.Contains(name))
        {
            item = new ConfigItem(name, value);
            configHash.Add(name, item);

            save();
        }
        else
        {
            item = (ConfigItem)configHash[name];
            if (value != item.get())
            {
                item.set(value);

                save();
            }
        }
    }

    protected void set(string name, int value)
    {
        set(name, value.ToString());
    }

    /// <summary>
    /// Numbers are stored with ToString and read back with Parse, and both use the current culture,
    /// so a value like 0.5 round-trips only under the same decimal separator.
    /// </summary>
    protected void set(string name, float value)
    {
        set(name, value.ToString());
    }

    protected void set(string name, double value)
    {
        set(name, value.ToString());
    }

    public string getString(string name)
    {
        if (configHash.Contains(name))
        {
            ConfigItem item = (ConfigItem)configHash[name];
            return item.get();
        }

        return string.Empty;
    }

    /// <summary>
    /// A missing name and an empty stored value both give 0. Any other non-numeric text makes
    /// int.Parse throw.
    /// </summary>
    public int getInt(string name)
    {
        if (getString(name) == string.Empty)
        {
            return 0;
        }

        return int.Parse(getString(name));
    }

    public float getFloat(string name)
    {
        if (getString(name) == string.Empty)
        {
            return 0.0f;
        }

        return float.Parse(getString(name));
    }

    public double getDouble(string name)
    {
        if (getString(name) == string.Empty)
        {
            return 0.0f;
        }

        return double.Parse(getString(name));
    }

    /// <summary>
    /// Writes only when the name is absent or holds an empty string, so values already loaded from
    /// the file are kept.
    /// </summary>
    public void setDefault(string name, string value)
    {
        if (getString(name) == string.Empty)
        {
            set(name, value);
        }
    }

    public void save()
    {
        StreamWriter sw = null;

        string FileOrgPath = fileName + fileSuffix;

        FileInfo t = new FileInfo(filePath + "//" + FileOrgPath);

        // CreateText creates or truncates the file, so every save writes all entries. Hashtable
        // enumeration order is unspecified, so the line order can change between saves.
        sw = t.CreateText();
        foreach (DictionaryEntry pair in configHash)
        {
            ConfigItem item = (ConfigItem)pair.Value;
            sw.WriteLine(item.write());
        }

        sw.Close();
        sw.Dispose();
    }
}
