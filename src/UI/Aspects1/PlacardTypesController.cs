/*
 * Lets a grid edit the placard types stored in oik_placards_types, each with an id, name, optional
 * action, SVG icon and priority. Rows are read through Dapper, and each row's SVG is turned into a
 * PNG for the icon column; new rows get an id and a duplicate check by the same rule as map
 * sources. Saves and deletes open their own connection and check whether the row exists before
 * writing. The row menu adds commands that export the stored SVG to a file or replace it from a
 * file, the latter saving to the database at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using TallaNix.UI.Aspects;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Menu;
using Dapper;
using Iface.Oik.Utils;
using Iface.WinForms.Common;
using Npgsql;

namespace TallaNix.UI.Aspects1
{
    public class PlacardTypesController
        : ControllerBase<PlacardTypesAspect, PlacardTypeDto>
    {
        public PlacardTypesController()
        {

        }

        protected override void BuildColumns()
        {
            var grid = View.gridControl;
            var gridView = View.gridView1;

            gridView.Columns.Clear();

            var colId = gridView.Columns.AddVisible("Id");
            colId.Name = "Id";
            colId.Caption = "Id";
            colId.Width = 40;
            colId.MaxWidth = 60;
            colId.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            var repositoryItemPictureEdit = View.repositoryItemPictureEdit1;
            // The icon column binds to PngIcon, the PNG that Complete builds from the stored SVG,
            // and draws it with the view's picture editor.
            var colPngIcon = gridView.Columns.AddVisible("PngIcon");
            colPngIcon.Name = "PngIcon";
            colPngIcon.Caption = "Иконка";
            colPngIcon.Width = 40;
            colPngIcon.MaxWidth = 150;
            colPngIcon.ColumnEdit = repositoryItemPictureEdit;
            colPngIcon.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            var colName = gridView.Columns.AddVisible("Name");
            colName.Name = "Name";
            colName.Caption = "Наименование";
            colName.Width = 150;
            colName.MaxWidth = 250;
            colName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

            // The action column edits the nullable enum through a lookup over the translated enum
            // list: Key is the stored value and Value the shown text. Only the Value column
            // appears in the drop-down, and DropDownRows equals the list size so every action
            // shows without scrolling.
            var enumList = EnumTranslator.Instance.CreateList<TmPlacardAction>();
            var repLookUpActions = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit
            {
                DataSource = enumList,
                ValueMember = "Key",
                DisplayMember = "Value",
                ShowHeader = false,
                PopupFormMinSize = new Size(50, 50),
                DropDownRows = enumList.Count
            };
            repLookUpActions.Columns.Clear();
            repLookUpActions.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Value"));
            // The lookup is registered in the grid control's repository before the action column
            // takes it as its ColumnEdit.
            grid.RepositoryItems.Add(repLookUpActions);

            var colAction = gridView.Columns.AddVisible("Action");
            colAction.OptionsColumn.ReadOnly = false;
            colAction.Name = "Action";
            colAction.Caption = "Действие";
            colAction.Width = 80;
            colAction.MaxWidth = 90;
            colAction.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            colAction.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            colAction.ColumnEdit = repLookUpActions;

            var colPriority = gridView.Columns.AddVisible("Priority");
            colPriority.Name = "Priority";
            colPriority.Caption = "Приоритет";
            colPriority.Width = 50;
            colPriority.MaxWidth = 60;
            colPriority.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

        }

        protected override void GridView_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
        }

        protected override void GridView_ValidateRow(object sender, DevExpress.XtraGrid.Views.Base.ValidateRowEventArgs e)
        {
            if (!(e.Row is PlacardTypeDto item))
                return;

            if (!item.IsExists)
            {
                if (item.Id <= 0)
                {
                    // One above the largest id from 1 to 499, or 1 for an empty list, and past the
                    // overall maximum once 499 is reached: ids 2, 499 and 510 give 511.
                    var id = Items.Where(it => it.Id < 500 && it.Id > 0).Select(it => it.Id).DefaultIfEmpty(0).Max();
                    if (id == 499)
                    {
                        id = Items.Max(it => it.Id);
                    }
                    id++;
                    item.Id = id;
                }

                // The new row is checked only against rows flagged IsExists; a clash rejects it
                // with an error message.
                var duplicate = Items.FirstOrDefault(it => it.Id == item.Id && it.IsExists);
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

        protected override async Task<IEnumerable<PlacardTypeDto>> ReadItemsAsync()
        {
            using (var connection = Infr.CreateOikSqlConnection())
            {
                await connection.OpenAsync().ConfigureAwait(false);

                // Complete runs on each loaded row so PngIcon is ready before the grid binds;
                // Dapper's QueryAsync buffers rows by default, so the values set here stay on the
                // returned objects.
                var items = await connection.DbConnection.QueryAsync<PlacardTypeDto>("select * FROM oik_placards_types").ConfigureAwait(false);
                items.ForEach(it => it.Complete());

                return items;
            }
        }

        protected override void DbInsertOrUpdate(PlacardTypeDto dto)
        {
            using (var oc = Infr.CreateOikSqlConnection())
            {
                oc.Open();
                DbInsertOrUpdate(oc.DbConnection, dto);
            }
        }

        /// <summary>
        /// PngIcon is never written: only the SVG goes to the icon column, and the PNG is rebuilt
        /// by Complete on the next read or icon load. Parameters come from the dto's properties by
        /// name; a null dto is ignored.
        /// </summary>
        private void DbInsertOrUpdate(NpgsqlConnection connection, PlacardTypeDto dto)
        {
            if (dto == null)
                return;

            var sql = "SELECT exists(select 1 FROM oik_placards_types WHERE id=@id)";
            var exists = connection.QueryFirstOrDefault<bool>(sql, dto);

            if (!exists)
            {
                sql =
                    @"INSERT INTO oik_placards_types
            (id, name, action, icon, priority)
            VALUES(@id, @name, @action, @icon, @priority)";
            }
            else
            {
                sql =
                    @"UPDATE oik_placards_types
            SET name=@name, action=@action, icon=@icon, priority=@priority
            WHERE id=@id";
            }

            connection.Execute(sql, dto);
        }

        protected override void DbDelete(PlacardTypeDto dto)
        {
            using (var oc = Infr.CreateOikSqlConnection())
            {
                oc.Open();
                DbDelete(oc.DbConnection, dto);
            }
        }

        /// <summary>
        /// Deleting a type that is not in the table does nothing.
        /// </summary>
        private void DbDelete(NpgsqlConnection connection, PlacardTypeDto dto)
        {
            if (dto == null)
                return;

            var sql = "SELECT exists(select 1 FROM oik_placards_types WHERE id=@id)";
            var exists = connection.QueryFirstOrDefault<bool>(sql, dto);
            if (!exists)
                return;

            sql = "DELETE FROM oik_placards_types WHERE id=@id";
            connection.Execute(sql, dto);
        }

        protected override void PopulateMenu(GridViewMenu menu, PlacardTypeDto item)
        {
            // The base menu items come first, and the two icon commands are appended after them.
            base.PopulateMenu(menu, item);

            var miSave = new DXMenuItem
            {
                Caption = "Скачать иконку в SVG-файл"
            };
            miSave.Click += (s, ea) =>
            {
                // Export writes the stored SVG bytes unchanged, and does nothing when there is no
                // icon or the save dialog is cancelled.
                var bytes = item.Icon;
                if (bytes == null || bytes.Length == 0)
                    return;
                if (!Infr.TryGetSaveFileName("svg", "Svg|*.svg", out var path))
                    return;

                IoUtils.WriteFile(path, bytes);
            };
            menu.Items.Add(miSave);

            var miOpen = new DXMenuItem
            {
                Caption = "Загрузить иконку из SVG-файла"
            };
            miOpen.Click += (s, ea) =>
            {
                if (!Infr.TryGetOpenFileName("svg", "Svg|*.svg", out var path))
                    return;

                // A null or empty read leaves the current icon untouched.
                var bytes = IoUtils.ReadFile(path);
                if (bytes == null || bytes.Length == 0)
                    return;

                // The new icon is written to the database at once, with PngIcon rebuilt first so
                // the row shows the new image once ResetItem receives the item.
                item.Icon = bytes;
                item.Complete();
                DbInsertOrUpdate(item);

                ResetItem(item);
            };
            menu.Items.Add(miOpen);
        }
    }
}
