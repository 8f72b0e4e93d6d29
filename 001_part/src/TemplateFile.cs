/*
 * Parses a text template, given either as a file path or as the template text, into a title, a
 * comment block, two comma-separated value lists, module names taken from the second list, and a
 * trailing description. Raw text is first written to a temporary file, so both kinds of input go
 * through the same three-pass line parse. The first pass counts lines and looks for a "cdid:"
 * marker, the second gathers the title and comments, and the third gathers both lists and the
 * description. The constructor runs the parse once; after that the getters only return the stored
 * results, and HasErrors reports an empty input, a list that came out null, or a read that threw.
 */
using System;
using System.IO;
using System.Collections;

public sealed class TemplateFile
{
    /// <summary>
    /// Names taken from the '#...;' segments of the references by ExtractModules; set to an empty
    /// array, never left null, when none are found.
    /// </summary>
    private String[] modules;

    /// <summary>
    /// Values split from the text after the first "testDataCreate" keyword.
    /// </summary>
    private String[] resources;

    /// <summary>
    /// Values split from the text after the first "testDataDelete" line that follows the create
    /// line.
    /// </summary>
    private String[] references;

    /// <summary>
    /// When set, the three arrays are empty rather than null.
    /// </summary>
    public Boolean HasErrors = false;

    /// <summary>
    /// Holds the constructor's isPath argument; no code in this class reads it back.
    /// </summary>
    public Boolean IsPath = false;

    /// <summary>
    /// The text after the first eight characters of the first line containing "package".
    /// </summary>
    private String title = String.Empty;

    private String comments = String.Empty;

    /// <summary>
    /// Every line after the delete line, each followed by \r\n.
    /// </summary>
    private String description = String.Empty;

    private String extra = String.Empty;

    /// <summary>
    /// isPath chooses whether source is a file path or the template text itself. Any exception
    /// while reading is swallowed here and sets HasErrors: title, comments and description are
    /// cleared and the three arrays left empty, as for an empty file.
    /// </summary>
    public TemplateFile(String source, Boolean isPath)
    {
        try
        {
            this.IsPath = isPath;
            if (isPath)
                this.ReadFromFile(source);
            else
            {
                this.ReadFromText(source);
            }
        }
        catch (Exception)
        {
            this.HasErrors = true;
            this.modules = new String[]
                    {};
            this.resources = new String[]
                    {};
            this.references = new String[]
                    {};
            this.title = String.Empty;
            this.comments = String.Empty;
            this.description = String.Empty;
        }
    }

    /// <summary>
    /// Each array getter returns the stored array itself, so a caller's changes to its elements
    /// show up in later calls.
    /// </summary>
    public String[] GetModules()
    {
        return this.modules;
    }

    public String[] GetResources()
    {
        return this.resources;
    }

    public String[] GetReferences()
    {
        return this.references;
    }

    public String GetTitle()
    {
        return this.title;
    }

    public String GetComments()
    {
        return this.comments;
    }

    public void SetComments(String value)
    {
        this.comments = value;
    }

    public String GetDescription()
    {
        return this.description;
    }

    public String GetExtra()
    {
        return this.extra;
    }

    /// <summary>
    /// Reads the file three times. Later passes use only hasCdid and the line count from the first
    /// pass.
    /// </summary>
    private void ReadFromFile(String path)
    {
        String fileName = path;
        // Cleared here so that the flag reflects only this parse.
        this.HasErrors = false;
        StreamReader reader = File.OpenText(fileName);
        String line = String.Empty;
        Boolean firstPackage = true;
        Boolean inComments = false;
        Boolean waitingCreate = true;
        Boolean waitingDelete = false;
        Boolean hasCdid = false;
        Int32 lineCount = 0;
        // First pass: counts lines and notes whether any line holds "cdid:". That decides, at the
        // title line, whether a comment block opens.
        while ((line = reader.ReadLine()) != null)
        {
            lineCount++;
            if (line.Contains("cdid:"))
            {
                hasCdid = true;
            }
        }
        reader.Close();
        // A file with no lines gives empty results and HasErrors, and is not read again.
        if (lineCount == 0)
        {
            this.HasErrors = true;
        }
        if (!this.HasErrors)
        {
            reader = File.OpenText(path);
            // Second pass: each line up to the first line naming a test-data keyword is appended
            // to comments with \r\n. Lines containing "package" are dropped, and only the first of
            // them sets the title. While the comment block is open, keyword lines do not stop the
            // pass.
            while (((line = reader.ReadLine()) != null))
            {
                if (line.IndexOf("package") != -1)
                {
                    if (firstPackage)
                    {
                        this.title = line.Substring(8);
                        firstPackage = false;
                        // The block opens only if some line holds "cdid:", and it runs until the
                        // first such line.
                        if (hasCdid)
                            inComments = true;
                    }
                }
                else if (inComments)
                {
                    if (!line.Contains("cdid:"))
                    {
                        this.comments = this.comments + line + "\r\n";
                    }
                    else
                    {
                        // The marker line closes the block. Its text before "cdid:" is kept, and
                        // so is its text after the marker plus two more characters, with no \r\n
                        // added. For "x cdid:  y" this appends "x " and then "y".
                        this.comments += line.Substring(0, line.IndexOf("cdid:"));
                        this.comments += line.Substring(line.IndexOf("cdid:") + 7);
                        inComments = false;
                    }
                }
                else if (!(line.Contains("testDataCreate") || line.Contains("testDataDelete")))
                    this.comments = this.comments + line + "\r\n";
                else
                    break;
            }
            reader.Close();
            reader = File.OpenText(path);
            // Third pass, a small state machine: skip to the first "testDataCreate" line, then to
            // the next "testDataDelete" line, then gather every later line into description. Lines
            // between the two keyword lines are ignored.
            while (((line = reader.ReadLine()) != null))
            {
                if (waitingCreate)
                {
                    if (line.Contains("testDataCreate"))
                    {
                        // Both keywords are 14 characters long, so the split starts right after
                        // the keyword. Leading spaces are kept: "testDataCreate a,b" gives " a"
                        // and "b".
                        this.resources = this.SplitValues(line.Substring(line.IndexOf("testDataCreate") + 14));
                        waitingCreate = false;
                        waitingDelete = true;
                    }
                }
                else if (waitingDelete)
                {
                    if (line.Contains("testDataDelete"))
                    {
                        this.references = this.SplitValues(line.Substring(line.IndexOf("testDataDelete") + 14));
                        waitingDelete = false;
                    }
                }
                else
                {
                    this.description = this.description + line + "\r\n";
                }
            }
            reader.Close();
            // Modules come from the references, so they are found only when a delete line exists.
            this.modules = this.ExtractModules(this.references);
            // A missing keyword line, or a list that splits to nothing, leaves null here. Each
            // such null is replaced by an empty array and flagged.
            if (this.modules == null)
            {
                this.modules = new String[]
                        {};
                this.HasErrors = true;
            }
            if (this.resources == null)
            {
                this.resources = new String[]
                        {};
                this.HasErrors = true;
            }
            if (this.references == null)
            {
                this.references = new String[]
                        {};
                this.HasErrors = true;
            }
        }
        else
        {
            this.modules = new String[]
                    {};
            this.resources = new String[]
                    {};
            this.references = new String[]
                    {};
            this.title = String.Empty;
            this.comments = String.Empty;
            this.description = String.Empty;
            this.extra = String.Empty;
        }
    }

    /// <summary>
    /// Writes the text to a unique temp file, so it can be parsed exactly as
    /// ReadFromFile does. The parse below mirrors that method step for step. Lines may end in \n,
    /// \r or \r\n, since ReadLine accepts all three.
    /// </summary>
    private void ReadFromText(String text)
    {
        String tempPath = String.Empty;
        // GetTempFileName creates an empty file with a unique name, which CreateText then
        // overwrites.
        tempPath = Path.GetTempFileName();
        StreamWriter writer = File.CreateText(tempPath);
        writer.Write(text);
        writer.Close();
        this.HasErrors = false;
        StreamReader reader = File.OpenText(tempPath);
        String line = String.Empty;
        Boolean firstPackage = true;
        Boolean inComments = false;
        Boolean waitingCreate = true;
        Boolean waitingDelete = false;
        Boolean hasCdid = false;
        Int32 lineCount = 0;
        while ((line = reader.ReadLine()) != null)
        {
            lineCount++;
            if (line.Contains("cdid:"))
            {
                hasCdid = true;
            }
        }
        reader.Close();
        if (lineCount == 0)
        {
            this.HasErrors = true;
        }
        if (!this.HasErrors)
        {
            reader = File.OpenText(tempPath);
            while (((line = reader.ReadLine()) != null))
            {
                if (line.IndexOf("package") != -1)
                {
                    if (firstPackage)
                    {
                        this.title = line.Substring(8);
                        firstPackage = false;
                        if (hasCdid)
                            inComments = true;
                    }
                }
                else if (inComments)
                {
                    if (!line.Contains("cdid:"))
                    {
                        this.comments = this.comments + line + "\r\n";
                    }
                    else
                    {
                        this.comments += line.Substring(0, line.IndexOf("cdid:"));
                        this.comments += line.Substring(line.IndexOf("cdid:") + 7);
                        inComments = false;
                    }
                }
                else if (!(line.Contains("testDataCreate") || line.Contains("testDataDelete")))
                    this.comments = this.comments + line + "\r\n";
                else
                    break;
            }
            reader.Close();
            reader = File.OpenText(tempPath);
            while (((line = reader.ReadLine()) != null))
            {
                if (waitingCreate)
                {
                    if (line.Contains("testDataCreate"))
                    {
                        this.resources = this.SplitValues(line.Substring(line.IndexOf("testDataCreate") + 14));
                        waitingCreate = false;
                        waitingDelete = true;
                    }
                }
                else if (waitingDelete)
                {
                    if (line.Contains("testDataDelete"))
                    {
                        this.references = this.SplitValues(line.Substring(line.IndexOf("testDataDelete") + 14));
                        waitingDelete = false;
                    }
                }
                else
                {
                    this.description = this.description + line + "\r\n";
                }
            }
            reader.Close();
            this.modules = this.ExtractModules(this.references);
            if (this.modules == null)
            {
                this.modules = new String[]
                        {};
                this.HasErrors = true;
            }
            if (this.resources == null)
            {
                this.resources = new String[]
                        {};
                this.HasErrors = true;
            }
            if (this.references == null)
            {
                this.references = new String[]
                        {};
                this.HasErrors = true;
            }
        }
        else
        {
            this.modules = new String[]
                    {};
            this.resources = new String[]
                    {};
            this.references = new String[]
                    {};
            this.title = String.Empty;
            this.comments = String.Empty;
            this.description = String.Empty;
            this.extra = String.Empty;
        }

        // The temp file is removed after the passes, on both the empty and the non-empty path.
        File.Delete(tempPath);
    }

    /// <summary>
    /// Splits a comma-separated list, with backslash acting as an escape mark. For example, "a,b"
    /// gives "a" and "b", and "a,,b" gives "a", "" and "b". Null or empty text, or text that yields
    /// no value, returns null.
    /// </summary>
    private String[] SplitValues(String text)
    {
        String current = String.Empty;
        Char previous = ' ';
        // consumed counts the characters since the last split. It indexes into text, which is
        // trimmed at each split so that it starts at the current value.
        Int32 consumed = 0;
        ArrayList values = new ArrayList();
        if (text != null && text != String.Empty)
        {
            String source = text;
            for (Int32 index = 0; index < source.Length; index++)
            {
                Char symbol = source[index];
                consumed++;
                switch (symbol)
                {
                    // A comma ends the value unless previous still holds a backslash; in that case
                    // the comma is kept as text.
                    case ',':
                        if (previous != '\\')
                        {
                            values.Add(current);
                            text = text.Remove(0, consumed);
                            current = String.Empty;
                            previous = ' ';
                            consumed = 0;
                        }
                        else
                        {
                            current = current + symbol;
                            previous = ' ';
                        }
                        continue;
                    // Two backslashes in a row give one literal backslash. A single backslash is
                    // never copied itself.
                    case '\\':
                        if (previous == '\\')
                        {
                            current = current + symbol;
                            previous = ' ';
                        }
                        else
                        {
                            previous = symbol;
                            Int32 next = consumed;
                            if (text.Length > ++next)
                            {
                                if (text[next] != '\\')
                                {
                                    previous = ' ';
                                }
                            }
                        }
                        continue;
                    default:
                        current = current + symbol;
                        break;
                }
            }
            // An empty last value is dropped, so "a," gives only "a".
            if (current != String.Empty)
                values.Add(current);
            if (values.Count != 0)
            {
                Object[] items = values.ToArray();
                String[] result = new String[items.Length];
                // consumed is reused here as the write index while the values are copied into a
                // String array.
                consumed = 0;
                foreach (Object item in items)
                {
                    result[consumed] = (String) item;
                    consumed++;
                }
                return result;
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Collects the distinct names written as '#name;' in each entry, in first-seen order:
    /// "x#A;y#B;#A;" yields A and B. Each entry is scanned until the remaining text has no '#' or
    /// no ';'. An empty entry adds "none", once for each empty entry, because that add skips the
    /// duplicate check. Returns null for null input or when nothing is found.
    /// </summary>
    private String[] ExtractModules(String[] entries)
    {
        if (entries != null)
        {
            String module = String.Empty;
            String rest = String.Empty;
            ArrayList found = new ArrayList();
            foreach (String entry in entries)
            {
                rest = entry;
                while (true)
                {
                    if (rest.Contains("#"))
                    {
                        Int32 start = rest.IndexOf("#");
                        Int32 end = rest.IndexOf(";");
                        if (end == -1)
                            break;
                        module = rest.Substring(start + 1, end - start - 1);
                        if (rest.Length >= end + 1)
                            rest = rest.Substring(end + 1);
                        else
                            rest = String.Empty;
                        if (!found.Contains(module))
                            found.Add(module);
                    }
                    else
                    {
                        if (entry == String.Empty)
                            found.Add("none");
                        break;
                    }
                }
            }
            if (found.Count != 0)
            {
                String[] result = new String[found.Count];
                Int32 position = 0;
                // The enumerator is disposed only if it implements IDisposable, as a foreach loop
                // would do.
                IEnumerator enumerator = found.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        String item = (String) enumerator.Current;
                        result[position] = item;
                        position++;
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
                return result;
            }
            return null;
        }
        return null;
    }
}
