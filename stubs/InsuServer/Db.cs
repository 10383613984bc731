// Part of the InsuServer stand-in: its SQLite state, made afresh at every start from data/.
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;

namespace InsuServer;

/// <summary>The stand-in's state: one SQLite file, values always passed as parameters.</summary>
public static class Db
{
    static SqliteConnection conn;

    public static void Create(string dbPath, string dataDir)
    {
        if (File.Exists(dbPath)) File.Delete(dbPath);
        conn = new SqliteConnection("Data Source=" + dbPath);
        conn.Open();
        foreach (string file in Directory.GetFiles(dataDir, "*.sql").OrderBy(f => f, StringComparer.Ordinal))
            Exec(File.ReadAllText(file));
    }

    static SqliteCommand Command(string sql, object[] args)
    {
        SqliteCommand cmd = conn.CreateCommand();
        cmd.CommandText = sql;
        for (int i = 0; i < args.Length; i++)
            cmd.Parameters.AddWithValue("$p" + i, args[i] ?? DBNull.Value);
        return cmd;
    }

    public static int Exec(string sql, params object[] args)
    {
        using SqliteCommand cmd = Command(sql, args);
        return cmd.ExecuteNonQuery();
    }

    public static long Insert(string sql, params object[] args)
    {
        Exec(sql, args);
        using SqliteCommand cmd = Command("SELECT last_insert_rowid()", Array.Empty<object>());
        return (long)cmd.ExecuteScalar();
    }

    public static JArray Query(string sql, params object[] args)
    {
        using SqliteCommand cmd = Command(sql, args);
        using SqliteDataReader reader = cmd.ExecuteReader();
        JArray rows = new JArray();
        while (reader.Read())
        {
            JObject row = new JObject();
            for (int i = 0; i < reader.FieldCount; i++)
                row[reader.GetName(i)] = reader.IsDBNull(i) ? JValue.CreateNull() : JToken.FromObject(reader.GetValue(i));
            rows.Add(row);
        }
        return rows;
    }

    public static JObject One(string sql, params object[] args)
    {
        JArray rows = Query(sql, args);
        return rows.Count == 0 ? null : (JObject)rows[0];
    }
}
