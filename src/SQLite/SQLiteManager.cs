using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Quarelio;
using Quarelio.Unity;
using Quarelio.Reflection;
using Quarelio.Json;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.SQLite
{
    /// <summary>
    /// SQLite 관리자 클래스
    /// </summary>
    public class SQLiteManager
    {
        //==================================================================================
        // SQL Query Format String
        //==================================================================================
        // 테이블 체크 Query문
        private static readonly string TableCheckFormat = "select count(*) from {0} where type='table' and name='{1}'";

        // 삽입 Query문
        private static readonly string InsertValuesFormat = "insert into {0} values({1})";
        /// <summary>
        /// This format has an explicit column list and is used by the ContentValues Insert.
        /// InsertValuesFormat relies on the table's column order instead.
        /// </summary>
        private static readonly string InsertColumnsFormat = "insert into {0}({1}) values({2})";

        // 선택 Query문
        private static readonly string SelectFormat = "select {0} from {1}";
        private static readonly string SelectWhereFormat = "select {0} from {1} where {2}";

        // 갱신 Query문
        private static readonly string UpdateFormat = "update {0} set {1} where {2}";

        // 삭제 Query문
        private static readonly string DeleteFormat = "delete from {0}";
        private static readonly string DeleteWhereFormat = "delete from {0} where {1}";

        // 조건 Query문
        private static readonly string TextFormat = "'{0}'";
        /// <summary>
        /// Used both for update assignments and for equality conditions in where clauses.
        /// </summary>
        private static readonly string SetFormat = "{0} = {1}";
        private static readonly string SetTextFormat = "{0} = '{1}'";
        /// <summary>
        /// Separator between columns, values and set items in every built list.
        /// </summary>
        private static readonly string ConnectTag = ", ";

        /// <summary>
        /// Singleton SQLiteManager Instance
        /// </summary>
        private static SQLiteManager _instance = null;

        /// <summary>
        /// 로드한 DB 목록
        /// </summary>
        public Dictionary<string, SqliteDatabase> _dbDic = null;

        /// <summary>
        /// Singleton SQLiteManager Instance
        /// </summary>
        public static SQLiteManager Instance
        {
            get
            {
                // The instance is created lazily on first access, and no locking is done.
                if (_instance == null)
                    _instance = new SQLiteManager();

                return _instance;
            }
        }

        /// <summary>
        /// SQLiteManager 생성자
        /// </summary>
        private SQLiteManager()
        {
            _dbDic = new Dictionary<string, SqliteDatabase>();
        }

        //==================================================================================
        // Static Methods - 정적 메서드

        /// <summary>
        /// DB 삭제
        /// </summary>
        /// <param name="_dbName"> DB이름 </param>
        /// <returns> 삭제 성공 유무 </returns>
        public static bool DeleteDB(string _dbName)
        {
            // DB를 삭제할 때는 경로상에 있는 파일 이름을 가지고 지워준다.

            CloseDB(_dbName);

            // _dbName is resolved as a file name under Application.persistentDataPath. The CloseDB
            // call above runs before the existence check, so a name never loaded is still added to
            // the cache and closed.
            string dbFilePath = Path.Combine(Application.persistentDataPath, _dbName);
            bool success = false;

            // 파일이 존재하는지 확인한후 존재하면 실행
            if (File.Exists(dbFilePath))
            {
                try
                {
                    // Only IOException is caught. Other exceptions from File.Delete, such as
                    // UnauthorizedAccessException, reach the caller.
                    File.Delete(dbFilePath);
                    success = true;
                }
                catch (IOException e)
                {
                    success = false;

                    Log.Error($"[SQL] IOException {e.Message}");
                }

                // This empties the whole cache, not just this DB, whenever the file existed,
                // whether or not the delete succeeded.
                Clear();
            }
            else
            {
                // 파일이없을때 메시지
                Log.Warning($"[SQL] Not Found File : {dbFilePath}");
            }

            return success;
        }

        /// <summary>
        /// DB 파일 존재 확인
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <returns> 파일 존재시 true, 없을 시 false </returns>
        public static bool IsFileExists(string _dbName)
        {
            string dbFilePath = Path.Combine(Application.persistentDataPath, _dbName);
            bool success = false;

            // 파일이 존재하는지 확인한후 존재하면 실행
            if (File.Exists(dbFilePath))
            {
                success = true;
            }

            return success;
        }


        /// <summary>
        /// DB 로드
        /// </summary>
        /// <param name="_name"> DB명 </param>
        /// <returns> DB 정보값 </returns>
        public static SqliteDatabase LoadDB(string _name)
        {
            return Instance.GetDB(_name);
        }

        /// <summary>
        /// 리소스 해제
        /// </summary>
        public static void Clear()
        {
            if (Instance != null && Instance._dbDic != null)
            {
                // Entries are dropped without being closed. Close a DB first if its connection
                // must be released.
                Instance._dbDic.Clear();
            }
        }

        /// <summary>
        /// DB 종료
        /// </summary>
        /// <param name="_name"> DB명 </param>
        public static void CloseDB(string _name)
        {
            // LoadDB creates and caches a SqliteDatabase for a name that was never loaded, and
            // this call then closes it. The closed instance stays in the cache, and later LoadDB
            // calls for the name return that same instance.
            SqliteDatabase db = LoadDB(_name);
            
            if (db != null)
            {
                db.Close();
            }
        }

        /// <summary>
        /// DB 정보 생성 및 로드
        /// </summary>
        /// <param name="_name"> DB명 </param>
        /// <returns> DB 생성 유무 </returns>
        private SqliteDatabase GetDB(string _name)
        {
            if (_dbDic != null)
            {
                // One SqliteDatabase per name is kept for the manager's lifetime. Names match by
                // exact, case-sensitive string comparison.
                if (_dbDic.ContainsKey(_name))
                {
                    return _dbDic[_name];
                }
                else
                {
                    SqliteDatabase database = new SqliteDatabase(_name);
                    _dbDic.Add(_name, database);

                    return database;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// 테이블 존재 체크
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        public static bool TableCheck(string _dbName, string _tableName)
        {
            // Single quotes in the table name are doubled so the name can sit inside the string
            // literal. sqlite_master is SQLite's schema table.
            string query = string.Format(TableCheckFormat, "sqlite_master", _tableName?.Replace("'", "''"));
            SqliteDatabase db = LoadDB(_dbName);

            // 체크문 Error는 제일 먼저 확인하자
            try
            {
                DataTable dataTable = db.ExecuteQuery(query);

                if (dataTable != null && (long)dataTable.Rows[0]["count(*)"] > 0)
                {
                    return true;
                }
            }
            catch (SqliteException e)
            {
                // On a SqliteException the DB is closed and false is returned, but the closed
                // instance stays cached.
                Log.Warning($"[TableCheck Error] {e.Message}");

                // Table체크에서 오류가나면 DB를 제대로 읽지 못한 상태이니 DB를 닫자
                db.Close();
            }

            return false;
        }

        /// <summary>
        /// Builds "insert into T select ... union all select ..." statements of up to 500 rows. No
        /// column list is given, so values land in the table's columns by position, and the "as"
        /// names on the first row do not choose columns. Every row's Values must therefore list the
        /// same keys in the table's column order. Example: rows {Id=1, Name="a"} and {Id=2,
        /// Name="b"} give: insert into T select 1 as Id, "a" as Name union all select 2,"b". No
        /// duplicate check is made here; _uniqueKey only decides which nulls stay SQL null.
        /// </summary>
        public static void MultiInsert(string _dbName, string _tableName, List<ContentValues> _valuesList, string _uniqueKey = null)
        {
            if (_valuesList == null || (_valuesList.Count == 0))
            {
                return;
            }

            // insert into cardsv1 select 1000 as Id, 1013 as CardMasterId, "2018/01/01" as ExpiryDate union all select 2000 as Id, 2028 as CardMasterId, "2018/01/02" as ExpiryDate union all select 3000 as Id, 3027 as CardMasterId, "2018/01/03" as ExpiryDate;

            StringBuilder sb = new StringBuilder("insert into " + _tableName + " select");
            int loopIndex = 0;
            // A null first row ends the call with nothing inserted. Null rows after it are only
            // skipped.
            ContentValues initItem = _valuesList[0];
            if (initItem == null) return;

            StringBuilder sbRow = new StringBuilder();
            bool init = true;
            foreach (KeyValuePair<string, object> kv in initItem.Values)
            {
                string key = kv.Key;
                object value = kv.Value;

                if (!init) sbRow.Append(",");

                // A null whose key contains _uniqueKey as a substring becomes SQL null, and every
                // other null becomes an empty string. Strings are wrapped in double quotes, with
                // inner double quotes doubled.
                if (value == null && !string.IsNullOrEmpty(_uniqueKey) && key.Contains(_uniqueKey))
                {
                    sbRow.Append(string.Format(" null as {0}", key));
                }
                else
                {
                    if (value == null)
                    {
                        sbRow.Append(string.Format(" \"\" as {0}", key));
                    }
                    else
                    {
                        if (value is string)
                        {
                            sbRow.Append(string.Format(" \"{0}\" as {1}", ((string)value).Replace("\"", "\"\""), key));
                        }
                        else
                        {
                            sbRow.Append(string.Format(CultureInfo.InvariantCulture, " {0} as {1}", value, key));
                        }
                    }
                }

                init = false;
            }
            sb.Append(sbRow);
            loopIndex++;
            // SQLite takes at most 500 selects in one compound select, so each full statement is
            // sent and the next rows begin another.
            int selects = 1;

            for (int i = loopIndex; i < _valuesList.Count; i++)
            {
                ContentValues item = _valuesList[i];
                if (item == null) continue;

                if (selects == 500)
                {
                    Insert(LoadDB(_dbName), sb.ToString());
                    sb = new StringBuilder("insert into " + _tableName + " select");
                    selects = 0;
                }

                sbRow = new StringBuilder();
                bool first = true;
                foreach (KeyValuePair<string, object> kv in item.Values)
                {
                    if (first) sbRow.Append(selects == 0 ? " " : " union all select ");
                    else sbRow.Append(",");

                    object value = kv.Value;
                    // The later rows use the same null and quoting rules as the first row, without
                    // column aliases, and rely on the same key order.
                    if (value == null && !string.IsNullOrEmpty(_uniqueKey) && kv.Key.Contains(_uniqueKey))
                    {
                        sbRow.Append("null");
                    }
                    else
                    {
                        if (value == null)
                        {
                            sbRow.Append("\"\"");
                        }
                        else
                        {
                            if (value is string)
                            {
                                sbRow.Append(string.Format("\"{0}\"", ((string)value).Replace("\"", "\"\"")));
                            }
                            else
                            {
                                sbRow.Append(string.Format(CultureInfo.InvariantCulture, "{0}", value));
                            }
                        }
                    }

                    first = false;
                }

                selects++;
                sb.Append(sbRow.ToString());
            }

            SqliteDatabase db = LoadDB(_dbName);
            Insert(db, sb.ToString());
        }

        /// <summary>
        /// DB 삽입
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName">테이블명 </param>
        /// <param name="_values"> 삽입 값 </param>
        /// <param name="_uniqueKey"> uniqueKey 값이 있을경우, 데이터 체크 </param>
        public static void Insert(string _dbName, string _tableName, ContentValues _values, string _uniqueKey = null)
        {
            if (_values == null || _values.Values.Count == 0)
            {
                return;
            }

            // When _uniqueKey is set and a row with the same key value already exists, the insert
            // is skipped. The caller gets no signal that this happened.
            if (Insert_forCheck(_dbName, _tableName, _values, _uniqueKey))
            {
                return;
            }

            SqliteDatabase db = LoadDB(_dbName);
            StringBuilder sbColumn = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            SetColumnAndValue(_values, ref sbColumn, ref sbValue);

            string query = string.Format(InsertColumnsFormat, _tableName, sbColumn, sbValue);
            
            Insert(db, query);
        }

        /// <summary>
        /// DB 삽입
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName">테이블명 </param>
        /// <param name="_values"> 삽입 값 </param>
        public static void Insert(string _dbName, string _tableName, List<object> _values)
        {
            if (_values == null || _values.Count == 0)
            {
                return;
            }

            SqliteDatabase db = LoadDB(_dbName);
            StringBuilder sb = new StringBuilder();

            SetConnectValue(_values, ref sb);

            string query = string.Format(InsertValuesFormat, _tableName, sb.ToString());
            
            Insert(db, query);
        }

        /// <summary>
        /// DB삽입시 중복값 체크
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <param name="_values"> 삽입 값 </param>
        /// <param name="_uniqueKey"> 체크할 키값 </param>
        /// <returns> true(키값 중복) / false(키값 없음) </returns>
        public static bool Insert_forCheck(string _dbName, string _tableName, ContentValues _values, string _uniqueKey)
        {
            if (_values == null || _values.Values.Count == 0)
            {
                return false;
            }
            
            // uniqueKey가 설정되어 있지 않으면 check 하지 않고 Insert
            if (_uniqueKey == null)
            {
                return false;
            }

            string column = _uniqueKey;
            object checkValue = null;

            // The key must equal _uniqueKey exactly, with case-sensitive matching. MultiInsert
            // matches by substring instead.
            foreach (KeyValuePair<string, object> keyValuePair in _values.Values)
            {
                if (keyValuePair.Key.Equals(_uniqueKey))
                {
                    column = _uniqueKey;
                    checkValue = keyValuePair.Value;
                    break;
                }
            }


            string where = string.Format(CultureInfo.InvariantCulture, SetFormat, column, checkValue ?? "null");

            // 체크하려는 키값이 문자타입일때는 작은 따옴표로 감싸서
            // 쿼리문 생성해준다. (예 : id = 'asdasdas')
            if (checkValue is string)
            {
                where = string.Format(SetTextFormat, column, ((string)checkValue).Replace("'", "''"));
            }

            // A failed select returns null here. That counts as "no duplicate", so the insert goes
            // ahead.
            DataTable dataTable = Select(_dbName, _tableName, new string[] { _uniqueKey }, where);

            // 데이터가 존재하면 true, 아니면 false
            if (dataTable != null && dataTable.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// DB 삽입
        /// </summary>
        /// <param name="_db"> DB명 </param>
        /// <param name="_query"> 쿼리문 </param>
        public static void Insert(SqliteDatabase _db, string _query)
        {
            // Unlike Update, Delete and Select, this overload does not catch SqliteException. A
            // failed insert throws to the caller, and the DB is neither closed nor logged here.
            _db.ExecuteNonQuery(_query);
        }

        /// <summary>
        /// DB 갱신
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <param name="_valuesList"> 갱신 값 (Index 값, 수정 될 값) </param>
        public static bool UpdateTransaction(string _dbName, string _tableName, Dictionary<int, ContentValues> _valuesList)
        {
            if (_valuesList == null || !(_valuesList.Count > 0))
            {
                return false;
            }

            SqliteDatabase db = LoadDB(_dbName);
            string query = "";

            bool isSuccess = true;
            // Each row is updated by its own statement and no transaction is opened. Rows updated
            // before a failure stay changed, and the loop stops at the first failure. Each
            // dictionary key is matched against an "id" column, e.g. {5: {hp=10}} gives "update T
            // set hp = 10 where id = 5".
            foreach (KeyValuePair<int, ContentValues> keyValuePair in _valuesList)
            {
                StringBuilder set = new StringBuilder();
                // 갱신할 Column에 대한 구문 생성
                SetValue(keyValuePair.Value, ref set);
                // 갱신할 Query에 대한 구문 생성( id번호에 해당하는 부분 가져옴 )
                string where = string.Format(SetFormat, "id", keyValuePair.Key);

                query = string.Format(UpdateFormat, _tableName, set.ToString(), where);

                isSuccess = Update(db, query);
                if (isSuccess == false)
                    return isSuccess;
            }

            return isSuccess;
        }

        /// <summary>
        /// DB 갱신
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <param name="_values"> 갱신 값 </param>
        /// <param name="_where"> 조건 </param>
        public static bool Update(string _dbName, string _tableName, ContentValues _values, string _where)
        {
            if (_values == null || _values.Values.Count == 0)
            {
                return false;
            }

            SqliteDatabase db = LoadDB(_dbName);
            StringBuilder set = new StringBuilder();

            SetValue(_values, ref set);

            // _where is inserted as given, so the caller must quote and escape any values in it.
            string query = string.Format(UpdateFormat, _tableName, set.ToString(), _where);

            return Update(db, query);
        }

        /// <summary>
        /// DB 갱신
        /// </summary>
        /// <param name="_db"> DB명 </param>
        /// <param name="_query"> 쿼리문 </param>
        public static bool Update(SqliteDatabase _db, string _query)
        {
            try
            {
                _db.ExecuteNonQuery(_query);
                return true;
            }
            catch (SqliteException e)
            {
                Log.Warning(e.Message);

                // DB 꼬였을 경우에는 DB를 닫아준다.
                _db.Close();
                return false;
            }
        }

        /// <summary>
        /// DB에서 삭제
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <param name="_where"> 조건 </param>
        public static void Delete(string _dbName, string _tableName, string _where = null)
        {
            // If the table is missing, or the check fails and closes the DB, the delete does
            // nothing.
            if (TableCheck(_dbName, _tableName) == false)
                return ;

            SqliteDatabase db = LoadDB(_dbName);
            string query = "";

            // With no condition, every row of the table is deleted.
            if (_where != null)
            {
                query = string.Format(DeleteWhereFormat, _tableName, _where);
            }
            else
            {
                query = string.Format(DeleteFormat, _tableName);
            }

            Delete(db, query);
        }

        /// <summary>
        /// DB에서 삭제
        /// </summary>
        /// <param name="_db"> DB명 </param>
        /// <param name="_query"> 쿼리문 </param>
        public static void Delete(SqliteDatabase _db, string _query)
        {
            try
            {
                _db.ExecuteNonQuery(_query);
            }
            catch (SqliteException e)
            {
                Log.Warning($"[SQLite#Delete] {e.Message}");

                // DB 꼬였을 경우에는 DB를 닫아준다.
                _db.Close();
            }
        }

        /// <summary>
        /// DB에서 정보 선택
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <param name="_column"> 칼럼명 </param>
        /// <param name="_where"> 조건 </param>
        /// <returns> 선택 결과 </returns>
        public static DataTable Select(string _dbName, string _tableName, string[] _column, string _where = null)
        {
            SqliteDatabase db = LoadDB(_dbName);
            StringBuilder sb = new StringBuilder();

            SetColumn(_column, ref sb);

            string query = "";

            if (_where != null)
            {
                query = string.Format(SelectWhereFormat, sb.ToString(), _tableName, _where);
            }
            else
            {
                query = string.Format(SelectFormat, sb.ToString(), _tableName);
            }

            return Select(db, query);
        }

        /// <summary>
        /// DB에서 정보 선택
        /// </summary>
        /// <param name="_db"> DB명 </param>
        /// <param name="_query"> 쿼리문 </param>
        /// <returns> 선택 결과 </returns>
        public static DataTable Select(SqliteDatabase _db, string _query)
        {
            DataTable dataTable = null;

            // Returns null when the query throws or the DB gives no table, so callers test for
            // null before reading Rows. After a failure the DB is closed but stays cached.
            try
            {
                // return 받을 데이터가 없다면 DB에서 알아서 Null
                dataTable = _db.ExecuteQuery(_query);
            }
            catch (SqliteException e)
            {
                // DB 꼬였을 경우에는 DB를 닫아준다.
                _db.Close();

                Log.Warning($"[SQLite#Select] {e.Message}");
            }

            return dataTable;
        }

        /// <summary>
        /// 칼럼명과 값 설정
        /// </summary>
        /// <param name="_contentValues"> 삽입 값 </param>
        /// <param name="_column"> 칼럼명 </param>
        /// <param name="_value"> 값 </param>
        private static void SetColumnAndValue(ContentValues _contentValues, ref StringBuilder _column, ref StringBuilder _value)
        {
            // Keys and values go out in the same order, so column i matches value i. Example:
            // {id=1, name="o'k", hp=null} gives columns "id, name, hp" and values "1, 'o''k',
            // null".
            int idx = 0;

            // 삽입 값 K/V 쌍으로 저장
            // K : 칼럼명 / V : 값
            foreach (KeyValuePair<string, object> keyValuePair in _contentValues.Values)
            {
                // ' ,' 를 넣어줌
                if (0 < idx)
                {
                    _column.Append(ConnectTag);
                    _value.Append(ConnectTag);
                }

                // ex) id, name, hp
                _column.Append(keyValuePair.Key);

                // 값이 string 이라면 따옴표로 감싸준다 (예 : 'test')
                if (keyValuePair.Value is string)
                {
                    _value.Append(string.Format(TextFormat, ((string)keyValuePair.Value).Replace("'", "''")));
                }
                else
                {
                    // 값이 존재하면 입력
                    _value.Append( ((keyValuePair.Value != null) ? Convert.ToString(keyValuePair.Value, CultureInfo.InvariantCulture) : "null") );
                }

                idx++;
            }
        }

        /// <summary>
        /// 조회할 칼럼 String 
        /// </summary>
        /// <param name="_column"> 컬럼명 ( "*" 이면, 모두 선택 ) </param>
        /// <param name="_selection"> 조회할 칼럼 구문</param>
        private static void SetColumn(string[] _column, ref StringBuilder _selection)
        {
            // _column 배열의 모든 데이터를 ' ,'로 이어줌 ( 예 : "Id, Name, Hp, Rank) )
            for (int idx = 0; idx < _column.Length; idx++)
            {
                // A "*" entry selects every column. Column names are joined without quoting.
                if (0 < idx)
                {
                    _selection.Append(ConnectTag);
                }

                _selection.Append(_column[idx]);
            }
        }

        /// <summary>
        /// 연결 값 String
        /// </summary>
        /// <param name="_connectValues"> 삽입 값들 </param>
        /// <param name="_str"> 플래그 추가 </param>
        private static void SetConnectValue(List<object> _connectValues, ref StringBuilder _str)
        {
            // Values are written in list order for "insert into T values(...)", so the list must
            // match the table's column count and order. Non-string values are appended through
            // their ToString.
            for (int idx = 0; idx < _connectValues.Count; idx++)
            {
                // ' ,' 를 넣어줌
                if (0 < idx)
                {
                    _str.Append(ConnectTag);
                }

                // 값이 string 타입이라면 따옴표로 감싸준다 (예 : 'test')
                if (_connectValues[idx] is string)
                {
                    _str.Append(string.Format(TextFormat, ((string)_connectValues[idx]).Replace("'", "''")));
                }
                else
                {
                    // string 타입이 아니면
                    _str.Append(Convert.ToString(_connectValues[idx] ?? "null", CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// 갱신할 값 String
        /// </summary>
        /// <param name="_contentValues"> 삽입 값 </param>
        /// <param name="_set"> 플래그 추가 </param>
        private static void SetValue(ContentValues _contentValues, ref StringBuilder _set)
        {
            // Builds "column = value" pairs joined by ", ". Strings are single-quoted with inner
            // quotes doubled, and other values use ToString. Example: {hp=10, name="a"} gives "hp
            // = 10, name = 'a'".
            int idx = 0;

            // 삽입 값 K/V 쌍으로 저장
            // K : 칼럼명 / V : 값
            foreach (KeyValuePair<string, object> keyValuePair in _contentValues.Values)
            {
                // ' ,' 를 넣어줌
                if (0 < idx)
                {
                    _set.Append(ConnectTag);
                }

                string value = "";

                // 값이 string 타입이라면 따옴표로 감싸준다 (예 : 'test')
                if (keyValuePair.Value is string)
                {
                    value += string.Format(TextFormat, ((string)keyValuePair.Value).Replace("'", "''"));
                }
                else
                {
                    value += keyValuePair.Value != null ? Convert.ToString(keyValuePair.Value, CultureInfo.InvariantCulture) : "null";
                }

                _set.Append(string.Format(SetFormat, keyValuePair.Key, value));

                idx++;
            }
        }

        //--------------------------------------------------

        /// <summary>
        /// 테이블의 모든 정보 받아오기
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <returns>정보 모두</returns>
        public static List<T> SelectTableAll<T>(string _dbName, string _tableName)
        {
            // An empty table or a failed select gives an empty list, never null.
            List<T> _retData = new List<T>();

            DataTable selectTable = Select(_dbName, _tableName, new string[] { "*" });
            if (selectTable != null && selectTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in selectTable.Rows)
                {
                    // Each row is read as a column-name to value dictionary and then mapped to T
                    // with ToObject. Rows keep the order the select returns them in.
                    ContentValues _newValues = new ContentValues(dataRow, false);
                    _retData.Add(_newValues.ToObject<T>());
                }
            }

            return _retData;
        }

        /// <summary>
        /// 테이블의 모든 정보 받아오기
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <returns>정보 모두</returns>
        public static List<ContentValues> SelectTableAll(string _dbName, string _tableName)
        {
            List<ContentValues> _retData = new List<ContentValues>();

            DataTable selectTable = Select(_dbName, _tableName, new string[] { "*" });
            if (selectTable != null && selectTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in selectTable.Rows)
                {
                    ContentValues _newValues = new ContentValues(dataRow, false);
                    _retData.Add(_newValues);
                }
            }

            return _retData;
        }

        /// <summary>
        /// 테이블의 특정 정보 받아오기
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <param name="_where"> 조건 </param>
        /// <returns>특정 데이터</returns>
        public static List<T> SelectTable<T>(string _dbName, string _tableName, string _where = null)
        {
            // A null or empty condition falls back to reading the whole table.
            if (string.IsNullOrEmpty(_where))
            {
                return SelectTableAll<T>(_dbName, _tableName);
            }

            List<T> _retData = new List<T>();

            DataTable selectTable = Select(_dbName, _tableName, new string[] { "*" }, _where);
            if (selectTable != null && selectTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in selectTable.Rows)
                {
                    ContentValues _newValues = new ContentValues(dataRow, false);
                    _retData.Add(_newValues.ToObject<T>());
                }
            }

            return _retData;
        }

        /// <summary>
        /// 테이블의 특정 정보 받아오기
        /// </summary>
        /// <param name="_dbName"> DB명 </param>
        /// <param name="_tableName"> 테이블명 </param>
        /// <param name="_where"> 조건 </param>
        /// <returns>특정 데이터</returns>
        public static List<ContentValues> SelectTable(string _dbName, string _tableName, string _where = null)
        {
            if (string.IsNullOrEmpty(_where))
            {
                return SelectTableAll(_dbName, _tableName);
            }

            List<ContentValues> _retData = new List<ContentValues>();

            DataTable selectTable = Select(_dbName, _tableName, new string[] { "*" }, _where);
            if (selectTable != null && selectTable.Rows.Count > 0)
            {
                foreach (DataRow dataRow in selectTable.Rows)
                {
                    ContentValues _newValues = new ContentValues(dataRow, false);
                    _retData.Add(_newValues);
                }
            }

            return _retData;
        }
    }
}
