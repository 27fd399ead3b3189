/*
 * Lets a grid edit the rows of the oik_mapsource table, where each map source pairs a numeric
 * SourceId with a tile URL format string. BuildColumns lays out the two grid columns,
 * ReadItemsAsync loads every row through Dapper, and GridView_ValidateRow gives a new row an id
 * and rejects ids already taken. Saves and deletes go through public overrides that each open
 * their own connection and pass it to a private overload, which checks whether the row exists
 * before writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TallaNix.UI.Aspects;
using Dapper;
using Npgsql;

namespace TallaNix.UI.Aspects1
{
    public class MapSourcesController
        : ControllerBase<MapSourcesAspect, MapSourceDto>
    {
        public MapSourcesController()
        {

        }

        protected override void BuildColumns()
        {
            var gridView = View.gridView1;

            // The columns are cleared first so that building them again does not add a second copy
            // of each column.
            gridView.Columns.Clear();

            var colSourceId = gridView.Columns.AddVisible("SourceId");
            colSourceId.Name = "SourceId";
            colSourceId.Caption = "Id";
            colSourceId.Width = 40;
            colSourceId.MaxWidth = 60;
            colSourceId.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            var colTileUrlFormat = gridView.Columns.AddVisible("TileUrlFormat");
            colTileUrlFormat.Name = "TileUrlFormat";
            colTileUrlFormat.Caption = "Tile Url Format";
            colTileUrlFormat.Width = 300;
            colTileUrlFormat.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        }

        protected override void GridView_ValidateRow(object sender, DevExpress.XtraGrid.Views.Base.ValidateRowEventArgs e)
        {
            if (!(e.Row is MapSourceDto item))
                return;

            // Only rows not flagged IsExists get an id and the duplicate check; flagged rows pass
            // unchanged.
            if (!item.IsExists)
            {
                if (item.SourceId <= 0)
                {
                    // A missing id becomes one above the largest id between 1 and 499, or 1 when
                    // there is none: ids 3, 7 and 600 give 8. When that largest id is 499 the
                    // count moves on from the overall maximum, so ids 499 and 600 give 601.
                    var id = Items.Where(it => it.SourceId < 500 && it.SourceId > 0).Select(it => it.SourceId).DefaultIfEmpty(0).Max();
                    if (id == 499)
                    {
                        id = Items.Max(it => it.SourceId);
                    }
                    id++;
                    item.SourceId = id;
                }

                // An id typed in by the user, or one just generated, is refused with an error
                // message when a row flagged IsExists already holds it.
                var duplicate = Items.FirstOrDefault(it => it.SourceId == item.SourceId && it.IsExists);
                if (duplicate != null)
                {
                    e.ErrorText = "Элемент с таким ключом уже есть";
                    e.Valid = false;
                }
            }
        }

        protected override void GridView_InitNewRow(object sender, DevExpress.XtraGrid.Views.Grid.InitNewRowEventArgs e)
        {
        }

        protected override async Task<IEnumerable<MapSourceDto>> ReadItemsAsync()
        {
            using (var connection = Infr.CreateOikSqlConnection())
            {
                await connection.OpenAsync().ConfigureAwait(false);
                // Dapper maps columns to properties by name, ignoring case and, as set at the
                // start, underscores, so tile_urlformat fills TileUrlFormat.
                return await connection.DbConnection.QueryAsync<MapSourceDto>("select * FROM oik_mapsource").ConfigureAwait(false);
            }
        }

        protected override void DbInsertOrUpdate(MapSourceDto dto)
        {
            using (var oc = Infr.CreateOikSqlConnection())
            {
                oc.Open();
                DbInsertOrUpdate(oc.DbConnection, dto);
            }
        }

        private void DbInsertOrUpdate(NpgsqlConnection connection, MapSourceDto dto)
        {
            if (dto == null)
                return;

            var sql = "SELECT exists(select 1 FROM oik_mapsource WHERE sourceid=@sourceid)";
            var exists = connection.QueryFirstOrDefault<bool>(sql, dto);

            if (!exists)
            {
                sql =
                    @"INSERT INTO oik_mapsource (sourceid, tile_urlformat)
            VALUES(@sourceid, @TileUrlFormat)";
            }
            else
            {
                sql =
                    @"UPDATE oik_mapsource
            SET tile_urlformat=@TileUrlFormat 
            WHERE sourceid=@sourceid";
            }

            connection.Execute(sql, dto);
        }

        protected override void DbDelete(MapSourceDto dto)
        {
            using (var oc = Infr.CreateOikSqlConnection())
            {
                oc.Open();
                DbDelete(oc.DbConnection, dto);
            }
        }

        /// <summary>
        /// Deleting a source that is not in the table does nothing instead of running the DELETE.
        /// </summary>
        private void DbDelete(NpgsqlConnection connection, MapSourceDto dto)
        {
            if (dto == null)
                return;

            var sql = "SELECT exists(select 1 FROM oik_mapsource WHERE sourceid=@sourceid)";
            var exists = connection.QueryFirstOrDefault<bool>(sql, dto);
            if (!exists)
                return;

            sql = "DELETE FROM oik_mapsource WHERE sourceid=@sourceid";
            connection.Execute(sql, dto);
        }
    }
}
