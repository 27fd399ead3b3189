/*
 * Edits rows of the oik_map table in a grid, using the ControllerBase hooks. BuildColumns lays out
 * the columns, InitNewRow fills defaults into a new row, and ValidateRow gives a new row an id and
 * rejects ids already saved. ReadItemsAsync loads every row with Dapper. The insert, update and
 * delete overrides each open their own connection, then call a private overload that checks
 * whether the mapid row exists before writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Npgsql;

using Dapper;
using TallaNix.UI.Aspects;

namespace TallaNix.UI.Aspects1
{
    public class MapsController : ControllerBase<MapsAspect, MapDto>
    {
        public MapsController()
        {
        }

        /// <summary>
        /// Clears the existing columns first, so calling this again rebuilds the layout instead of
        /// adding duplicate columns.
        /// </summary>
        protected override void BuildColumns()
        {
            var grid = View.gridControl;
            ColumnView columnView = View.gridView1;

            columnView.Columns.Clear();
            GridColumn column = null;

            column = columnView.Columns.AddVisible("MapId");
            column.Name = "MapId"; column.Caption = "Id"; column.Width = 40;
            column.MaxWidth = 60; column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            column = columnView.Columns.AddVisible("SourceId");
            column.Name = "SourceId"; column.Caption = "Source Id"; column.Width = 40;
            column.MaxWidth = 60; column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            
            // Each of Zoom, ZoomMin and ZoomMax gets its own spin editor, limited to whole numbers
            // from 1 to 25 with a two-digit mask. Each editor is registered with the grid before
            // it is attached to its column.
            var repositoryItemSpinEdit = new RepositoryItemSpinEdit { IsFloatValue = false, MinValue = 1, MaxValue = 25, EditMask = "##" };
            grid.RepositoryItems.Add(repositoryItemSpinEdit);
            column = columnView.Columns.AddVisible("Zoom");
            column.Name = "Zoom"; column.Caption = "Zoom"; column.Width = 40;
            column.MaxWidth = 60;
            column.ColumnEdit = repositoryItemSpinEdit;
            column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            repositoryItemSpinEdit = new RepositoryItemSpinEdit { IsFloatValue = false, MinValue = 1, MaxValue = 25, EditMask = "##" };
            grid.RepositoryItems.Add(repositoryItemSpinEdit);
            column = columnView.Columns.AddVisible("ZoomMin");
            column.Name = "ZoomMin"; column.Caption = "Zoom Min"; column.Width = 40;
            column.MaxWidth = 60;
            column.ColumnEdit = repositoryItemSpinEdit;
            column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            repositoryItemSpinEdit = new RepositoryItemSpinEdit { IsFloatValue = false, MinValue = 1, MaxValue = 25, EditMask = "##" };
            grid.RepositoryItems.Add(repositoryItemSpinEdit);
            column = columnView.Columns.AddVisible("ZoomMax");
            column.Name = "ZoomMax"; column.Caption = "Zoom Max"; column.Width = 40;
            column.MaxWidth = 60;
            column.ColumnEdit = repositoryItemSpinEdit;
            column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            column = columnView.Columns.AddVisible("CenterLatitude");
            column.Name = "CenterLatitude"; column.Caption = "Широта";
            column.Width = 80; column.MaxWidth = 100;
            column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            column = columnView.Columns.AddVisible("CenterLongitude");
            column.Name = "CenterLongitude"; column.Caption = "Долгота";
            column.Width = 80; column.MaxWidth = 100;
            column.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
        }

        protected override void GridView_ValidateRow(object sender, ValidateRowEventArgs e)
        {
            var item = e.Row as MapDto;
            if (item == null) return;

            // Only rows not yet stored are checked. Rows that already exist keep their MapId
            // untouched.
            if (!item.IsExists)
            { 
                // A missing or non-positive id is replaced by the next free number below 500. For
                // example, ids 1, 2 and 7 give 8, and no ids in 1..499 gives 1. When 499 is
                // already taken, the overall maximum is used instead, so ids 1..499 plus 600 give
                // 601.
                if (item.MapId <= 0)
                {
                    var id = Items.Where(it => it.MapId < 500 && it.MapId > 0).Select(it => it.MapId).DefaultIfEmpty(0).Max();
                    if (id == 499)
                    {
                        id = Items.Max(it => it.MapId);
                    }
                    id++;
                    item.MapId = id;
                }
                // Only saved rows (IsExists) count as a clash, so a manually typed id that matches
                // a stored map fails validation with a message.
                if (Items.FirstOrDefault(it => it.MapId == item.MapId && it.IsExists) != null)
                {
                    e.ErrorText = "Элемент с таким ключом уже есть";
                    e.Valid = false;
                }
            }
        }

        /// <summary>
        /// Gives a new row a working set of values: source 1, centre 60.5/60.5, zoom 12 within the
        /// range 9 to 18.
        /// </summary>
        protected override void GridView_InitNewRow(object sender, InitNewRowEventArgs e)
        {
            var view = (GridView)sender;
            view.SetRowCellValue(e.RowHandle, view.Columns["SourceId"], 1);
            view.SetRowCellValue(e.RowHandle, view.Columns["CenterLatitude"], 60.5);
            view.SetRowCellValue(e.RowHandle, view.Columns["CenterLongitude"], 60.5);
            view.SetRowCellValue(e.RowHandle, view.Columns["ZoomMin"], 9);
            view.SetRowCellValue(e.RowHandle, view.Columns["ZoomMax"], 18);
            view.SetRowCellValue(e.RowHandle, view.Columns["Zoom"], 12);
        }

        /// <summary>
        /// With ConfigureAwait(false), the rest of this method may run off the UI thread, so
        /// nothing here touches grid controls. Dapper maps the lowercase columns to MapDto
        /// properties by name, ignoring case.
        /// </summary>
        protected override async Task<IEnumerable<MapDto>> ReadItemsAsync()
        {
            using (var connection = Infr.CreateOikSqlConnection())
            {
                await connection.OpenAsync().ConfigureAwait(false);
                return await connection.DbConnection.QueryAsync<MapDto>("select * FROM oik_map").ConfigureAwait(false);
            }
        }

        protected override void DbInsertOrUpdate(MapDto dto)
        {
            using (var connection = Infr.CreateOikSqlConnection())
            {
                connection.Open();
                DbInsertOrUpdate(connection.DbConnection, dto);
            }
        }
        /// <summary>
        /// A null dto does nothing. Otherwise the existence query picks INSERT for a new mapid and
        /// UPDATE for a stored one, so one call serves both new and edited rows.
        /// </summary>
        private void DbInsertOrUpdate(NpgsqlConnection connection, MapDto dto)
        {
            if (dto == null) return;

            string sql = "SELECT exists(select 1 FROM oik_map WHERE mapid=@mapid)";
            // SELECT exists(...) always returns exactly one boolean row, so the OrDefault fallback
            // is not relied on.
            var exists = connection.QueryFirstOrDefault<bool>(sql, dto);
            if (!exists)
            {
                sql =
@"INSERT INTO oik_map
            (mapid, sourceid, centerlatitude, centerlongitude, zoom, zoommin, zoommax)
            VALUES(@MapId, @SourceId, @CenterLatitude, @CenterLongitude, @Zoom, @ZoomMin, @ZoomMax)";
            }
            else
            {
                sql = 
@"UPDATE oik_map
            SET sourceid=@SourceId, centerlatitude=@CenterLatitude, centerlongitude=@CenterLongitude, 
            zoom=@Zoom, zoommin=@ZoomMin, zoommax=@ZoomMax
            WHERE mapid=@mapid";
            }
            connection.Execute(sql, param: dto);
        }

        protected override void DbDelete(MapDto dto)
        {
            using (var connection = Infr.CreateOikSqlConnection())
            {
                connection.Open();
                DbDelete(connection.DbConnection, dto);
            }
        }
        /// <summary>
        /// Deleting a mapid that is not in the table is a silent no-op. A null dto also returns at
        /// once.
        /// </summary>
        private void DbDelete(NpgsqlConnection connection, MapDto dto)
        {
            if (dto == null) return;

            string sql = "SELECT exists(select 1 FROM oik_map WHERE mapid=@mapid)";
            var exists = connection.QueryFirstOrDefault<bool>(sql, dto);
            if (!exists)
            { return; }

            sql = 
@"DELETE FROM oik_map WHERE mapid=@mapid";

            connection.Execute(sql, param: dto);
        }
    }

    /// <summary>
    /// One oik_map row. IsExists comes from Dto and drives the new-row handling in ValidateRow.
    /// </summary>
    public class MapDto : Dto
    {
        public int MapId { get; set; }
        public int SourceId { get; set; }
        public double CenterLatitude { get; set; }
        public double CenterLongitude { get; set; }
        public int Zoom { get; set; }
        public int ZoomMin { get; set; }
        public int ZoomMax { get; set; }

        public override string ToString()
        {
            // For example, MapId 5 gives "ID=5".
            return $"ID={MapId}";
        }
    }
}
