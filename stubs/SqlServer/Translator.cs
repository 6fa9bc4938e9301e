// A stand-in for Microsoft SQL Server: turns a T-SQL batch into PostgreSQL statements, split at
// semicolons so that each runs on its own as in a SQL Server batch. Outside string literals,
// quoted names, dollar-quoted bodies and comments: [name] becomes "name" (lower case, as SQL
// Server's names ignore case), db.dbo.table and db..table become db.table, and dbo.table becomes
// table (the login's database, first in the search_path). isnull() and getdate() are functions
// of schema.sql.
using System.Text;
using System.Text.RegularExpressions;

static class Translator
{
    static readonly Regex Quoted = new(@"'(?:[^']|'')*'|""(?:[^""]|"""")*""|\$([A-Za-z_]\w*)?\$[\s\S]*?\$\1\$|--[^\n]*|/\*[\s\S]*?\*/");
    static readonly Regex Bracketed = new(@"\[([^\]]*)\]");
    static readonly Regex DatabaseDbo = new(@"(?<=[\w""])\s*\.\s*(?:dbo|""dbo"")?\s*\.", RegexOptions.IgnoreCase);
    static readonly Regex Dbo = new(@"(?<![\w"".])(?:dbo|""dbo"")\s*\.\s*", RegexOptions.IgnoreCase);

    public static List<string> Statements(string tsql)
    {
        var statements = new List<string>();
        var current = new StringBuilder();
        void Plain(string part)
        {
            var pieces = Names(part).Split(';');
            current.Append(pieces[0]);
            foreach (var piece in pieces.Skip(1))
            {
                statements.Add(current.ToString());
                current.Clear().Append(piece);
            }
        }
        int at = 0;
        foreach (Match m in Quoted.Matches(tsql))
        {
            Plain(tsql[at..m.Index]);
            current.Append(m.Value);
            at = m.Index + m.Length;
        }
        Plain(tsql[at..]);
        statements.Add(current.ToString());
        return statements.Where(s => !string.IsNullOrWhiteSpace(s)).ToList();
    }

    static string Names(string sql)
    {
        sql = Bracketed.Replace(sql, m => "\"" + m.Groups[1].Value.ToLowerInvariant().Replace("\"", "\"\"") + "\"");
        sql = DatabaseDbo.Replace(sql, ".");
        return Dbo.Replace(sql, "");
    }
}
