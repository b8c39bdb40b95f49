/*
 * Stand-in for SQLite.Interop.dll, the Windows-only native part of System.Data.SQLite 1.0.111.
 * It exports only the *_interop entry points the provider reaches here, each a thin call into
 * Debian's libsqlite3; the plain sqlite3_* entry points resolve from libsqlite3 itself, which
 * this library links to. Built by src/RepositorioEF.csproj into libSQLite.Interop.so.
 */
#include <sqlite3.h>
#include <string.h>

/* EF6's SQLite provider ends each INSERT and UPDATE with last_rows_affected(). */
static void last_rows_affected(sqlite3_context *ctx, int argc, sqlite3_value **argv)
{
    (void)argc;
    (void)argv;
    sqlite3_result_int(ctx, sqlite3_changes(sqlite3_context_db_handle(ctx)));
}

int sqlite3_open_interop(const char *filename, const char *vfs, int flags, int extFuncs, sqlite3 **db)
{
    (void)extFuncs;
    int rc = sqlite3_open_v2(filename, db, flags, vfs);
    if (rc == SQLITE_OK)
        rc = sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, NULL, last_rows_affected, NULL, NULL);
    return rc;
}

int sqlite3_close_interop(sqlite3 *db)
{
    return sqlite3_close_v2(db);
}

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int nBytes, sqlite3_stmt **stmt, const char **tail, int *nTail)
{
    int rc = sqlite3_prepare_v2(db, sql, nBytes, stmt, tail);
    *nTail = (*tail != NULL) ? nBytes - (int)(*tail - sql) : 0;
    return rc;
}

int sqlite3_finalize_interop(sqlite3_stmt *stmt)
{
    return sqlite3_finalize(stmt);
}

int sqlite3_reset_interop(sqlite3_stmt *stmt)
{
    return sqlite3_reset(stmt);
}

int sqlite3_changes_interop(sqlite3 *db)
{
    return sqlite3_changes(db);
}

static const char *with_length(const char *text, int *len)
{
    *len = (text != NULL) ? (int)strlen(text) : 0;
    return text;
}

const char *sqlite3_errmsg_interop(sqlite3 *db, int *len)
{
    return with_length(sqlite3_errmsg(db), len);
}

const char *sqlite3_column_name_interop(sqlite3_stmt *stmt, int index, int *len)
{
    return with_length(sqlite3_column_name(stmt, index), len);
}

const char *sqlite3_column_decltype_interop(sqlite3_stmt *stmt, int index, int *len)
{
    return with_length(sqlite3_column_decltype(stmt, index), len);
}

const char *sqlite3_bind_parameter_name_interop(sqlite3_stmt *stmt, int index, int *len)
{
    return with_length(sqlite3_bind_parameter_name(stmt, index), len);
}

const unsigned char *sqlite3_column_text_interop(sqlite3_stmt *stmt, int index, int *len)
{
    const unsigned char *text = sqlite3_column_text(stmt, index);
    *len = sqlite3_column_bytes(stmt, index);
    return text;
}
