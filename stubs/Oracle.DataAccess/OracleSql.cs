// Part of the ODP.NET stand-in: rewrites Oracle SQL that MariaDB's Oracle mode does not run the
// same way, before the statement is handed on. Only text outside quotes is touched.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Oracle.DataAccess.Client
{
    internal static class OracleSql
    {
        private const string DateName = @"(?:\bSYSDATE\b|(?<!:\s*)\b[\w.]*(?:_TIME|_DATE)\b)";

        private static readonly (Regex, string)[] Rewrites =
        {
            // START WITH ... CONNECT BY PRIOR parent = child: the row and all its descendants.
            (new Regex(@"\bSELECT\s+(?<cols>[\w.,\s]+?)\s+FROM\s+(?<t>\w+)\s+START\s+WITH\s+(?<cond>.+?)\s+CONNECT\s+BY\s+PRIOR\s+(?<p>\w+)\s*=\s*(?<c>\w+)", RegexOptions.IgnoreCase),
                "SELECT ${cols} FROM (WITH RECURSIVE tree AS (SELECT * FROM ${t} WHERE ${cond} UNION SELECT x.* FROM ${t} x JOIN tree ON x.${c} = tree.${p}) SELECT * FROM tree) tree"),
            // DATE - DATE counts in days.
            (new Regex($@"(?<a>{DateName})\s*-\s*(?<b>{DateName})", RegexOptions.IgnoreCase),
                "(TIMESTAMPDIFF(SECOND, ${b}, ${a})/86400e0)"),
            // DATE - n/m takes that many days off.
            (new Regex($@"(?<a>{DateName})\s*-\s*(?<n>\d+(?:\.\d+)?(?:\s*/\s*\d+(?:\.\d+)?)?)", RegexOptions.IgnoreCase),
                "(${a} - INTERVAL (${n})*86400e0 SECOND)"),
            // wm_concat joins the group's values with commas in the order the rows reach it.
            (new Regex(@"\bwm_concat\s*\((?<x>[^()]*)\)", RegexOptions.IgnoreCase), "GROUP_CONCAT(${x} ORDER BY ROWNUM())"),
            // KEY is a reserved word in MariaDB but a plain name in Oracle; a :KEY placeholder stays.
            (new Regex(@"(?<!:\s*)\bKEY\b", RegexOptions.IgnoreCase), "`KEY`"),
            // Oracle reads the ideographic space as white space.
            (new Regex("\u3000"), " "),
        };

        // Oracle sorts NULL above every value, MariaDB below it: each term of an ORDER BY list (which
        // ends at ')', a keyword or the end) that is a plain column name is sorted on IS NULL first.
        private static readonly Regex OrderBy = new Regex(@"(?<h>\bORDER\s+BY\s)(?<l>(?:[^()]|\([^()]*\))+?)(?=\)|\s+(?:LIMIT|OFFSET|FETCH|FOR|UNION)\b|$)", RegexOptions.IgnoreCase);
        private static readonly Regex PlainTerm = new Regex(@"(?<=^|,)(?<s>\s*)(?<c>[A-Za-z_][\w.]*)(?<d>\s+(?:ASC|DESC))?(?=\s*(?:,|$))(?![^()]*\))", RegexOptions.IgnoreCase);

        private static readonly Regex Placeholder = new Regex(@":\s*(?<n>[A-Za-z_]\w*)");

        // Returns the SQL for MySqlConnector with each :NAME placeholder turned into @p0, @p1, ...
        // in order of appearance; names receives the placeholder names, upper-cased.
        public static string Translate(string sql, List<string> names)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < sql.Length)
            {
                int q = sql.IndexOfAny(new[] { '\'', '"', '`' }, i);
                int end = q < 0 ? sql.Length : q;
                sb.Append(Plain(sql.Substring(i, end - i), names));
                if (q < 0)
                    break;
                int close = sql.IndexOf(sql[q], q + 1);
                while (close >= 0 && close + 1 < sql.Length && sql[close + 1] == sql[q])
                    close = sql.IndexOf(sql[q], close + 2);
                i = close < 0 ? sql.Length : close + 1;
                sb.Append(sql, q, i - q);
            }
            return sb.ToString();
        }

        private static string Plain(string text, List<string> names)
        {
            foreach ((Regex re, string to) in Rewrites)
                text = re.Replace(text, to);
            text = OrderBy.Replace(text, m => m.Groups["h"].Value + PlainTerm.Replace(m.Groups["l"].Value, "${s}${c} IS NULL${d}, ${c}${d}"));
            return Placeholder.Replace(text, m =>
            {
                names.Add(m.Groups["n"].Value.ToUpperInvariant());
                return "@p" + (names.Count - 1);
            });
        }
    }
}
