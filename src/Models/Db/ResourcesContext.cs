/*
 * Stores timestamped resource amounts in one SQLite table and reads them back in time order. The
 * constructor opens a connection that stays open for the object's life and creates the table if it
 * is absent, so Add and GetAll can be called right away. Dispose closes the connection. Each row
 * holds the time as DateTime ticks, the type as its integer value, and the amount.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using PelroTix.ResourcesStatisticsPlugin.Models.Data;

namespace PelroTix.ResourcesStatisticsPlugin.Models.Db
{
    /// <summary>
    /// 資源の記録を保存するSQLiteファイル
    /// </summary>
    public class ResourcesContext : IDisposable
    {
        /// <summary>
        /// 接続
        /// </summary>
        private SqliteConnection connection_;

        /// <summary>
        /// 初期化。ファイルとテーブルがなければ作る
        /// </summary>
        /// <param name="path">ファイルのパス</param>
        public ResourcesContext(string path)
        {
            // nullチェック
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }

            // The builder produces the connection string from the path, and opening in the default
            // mode creates the file if it does not exist.
            this.connection_ = new SqliteConnection(new SqliteConnectionStringBuilder() { DataSource = path }.ToString());
            this.connection_.Open();

            using (var command = this.connection_.CreateCommand())
            {
                // IF NOT EXISTS lets the constructor run on an existing file without touching its
                // rows.
                command.CommandText = "CREATE TABLE IF NOT EXISTS TimeResourceAmounts (Id INTEGER PRIMARY KEY AUTOINCREMENT, Time INTEGER NOT NULL, Type INTEGER NOT NULL, Amount INTEGER NOT NULL)";
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 資源量を追加する
        /// </summary>
        /// <param name="amount">資源量</param>
        public void Add(TimeResourceAmount amount)
        {
            // nullチェック
            if (amount == null)
            {
                throw new ArgumentNullException("amount");
            }

            using (var command = this.connection_.CreateCommand())
            {
                command.CommandText = "INSERT INTO TimeResourceAmounts (Time, Type, Amount) VALUES ($time, $type, $amount)";
                // Ticks keep full precision but not the DateTime Kind, so values read back in
                // GetAll have Kind Unspecified.
                command.Parameters.AddWithValue("$time", amount.Time.Ticks);
                // The enum is stored as its integer, so any value is accepted, whether or not it
                // is defined.
                command.Parameters.AddWithValue("$type", (int)amount.Type);
                command.Parameters.AddWithValue("$amount", amount.Amount);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// すべての資源量を時刻順に取得する
        /// </summary>
        /// <returns>資源量</returns>
        public List<TimeResourceAmount> GetAll()
        {
            var amounts = new List<TimeResourceAmount>();
            using (var command = this.connection_.CreateCommand())
            {
                // Id breaks ties: records with the same ticks come back in insertion order,
                // because AUTOINCREMENT gives later rows larger Ids.
                command.CommandText = "SELECT Time, Type, Amount FROM TimeResourceAmounts ORDER BY Time, Id";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        amounts.Add(
                            new TimeResourceAmount()
                            {
                                Time = new DateTime(reader.GetInt64(0)),
                                Type = (EResourceType)reader.GetInt32(1),
                                Amount = reader.GetInt32(2)
                            });
                    }
                }
            }

            return amounts;
        }

        /// <summary>
        /// 開放する
        /// </summary>
        public void Dispose()
        {
            // Clearing the field makes a second Dispose do nothing.
            if (this.connection_ != null)
            {
                this.connection_.Dispose();
                this.connection_ = null;
            }
        }
    }
}
