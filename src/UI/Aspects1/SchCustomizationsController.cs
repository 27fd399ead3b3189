/*
 * Grid controller for the oik_sch_customizations table. BuildColumns shows Id, a lookup over
 * SchCustomizationId values, Value, VoltageLevel and Color; row validation gives new rows an Id
 * and requires a Value. Reads use Dapper over a connection from Infr, and each committed row is
 * inserted or updated by id after an existence check. Each database call opens and disposes its
 * own connection.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using TallaNix.TmServices;
using TallaNix.UI.Aspects;
using Dapper;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Iface.WinForms.Common;
using Npgsql;

namespace TallaNix.UI.Aspects1;

public class SchCustomizationsController : ControllerBase<SchCustomizationsAspect, SchCustomizationDto>
{
    protected override void BuildColumns()
    {
        var gridControl = View.gridControl;
        var gridView = View.gridView1;

        // Clears any existing columns first; the field names passed to AddVisible must match
        // SchCustomizationDto property names for the binding to fill them.
        gridView.Columns.Clear();

        var colId = gridView.Columns.AddVisible("Id");
        colId.Name = "Id";
        colId.Caption = "Id";
        colId.Width = 40;
        colId.MaxWidth = 60;
        colId.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

        // The lookup saves the list's Key in the cell and shows its Value text; DropDownRows
        // equals the list count so every option shows without scrolling.
        var customizationList = EnumTranslator.Instance.CreateList<SchCustomizationId>();
        var repLookUpCustomizations = new RepositoryItemLookUpEdit
        {
            DataSource = customizationList,
            ValueMember = "Key",
            DisplayMember = "Value",
            ShowHeader = false,
            PopupFormMinSize = new Size(50, 50),
            DropDownRows = customizationList.Count
        };
        // Only the Value column is kept, so the popup lists just the display text.
        repLookUpCustomizations.Columns.Clear();
        repLookUpCustomizations.Columns.Add(new LookUpColumnInfo("Value"));
        gridControl.RepositoryItems.Add(repLookUpCustomizations);

        var colCustomizationId = gridView.Columns.AddVisible("CustomizationId");
        colCustomizationId.OptionsColumn.ReadOnly = false;
        colCustomizationId.Name = "CustomizationId";
        colCustomizationId.Caption = "Свойство";
        colCustomizationId.Width = 90;
        colCustomizationId.MaxWidth = 100;
        colCustomizationId.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
        colCustomizationId.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

        colCustomizationId.ColumnEdit = repLookUpCustomizations;

        var colValue = gridView.Columns.AddVisible("Value");
        colValue.Name = "Value";
        colValue.Caption = "Значение";
        colValue.Width = 120;
        colValue.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

        var colVoltageLevel = gridView.Columns.AddVisible("VoltageLevel");
        colVoltageLevel.Name = "VoltageLevel";
        colVoltageLevel.Caption = "Уровень напряжения";
        colVoltageLevel.Width = 90;
        colVoltageLevel.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;

        var colColor = gridView.Columns.AddVisible("Color");
        colColor.Name = "Color";
        colColor.Caption = "Цвет";
        colColor.Width = 90;
        colColor.AppearanceHeader.TextOptions.HAlignment =
            HorzAlignment.Center;
    }

    protected override void GridView_ValidateRow(object sender, ValidateRowEventArgs e)
    {
        if (e.Row is not SchCustomizationDto item) return;

        // New rows get an Id and a duplicate check; every row needs a non-empty Value. The Value
        // check runs last, so when both checks fail its message is the one shown.
        if (!item.IsExists)
        {
            // новый элемент
            // определить ключ
            if (item.Id <= 0)
            {
                // Takes the largest Id in 1..499 and adds one: with Ids 3, 7 and 600 the new Id is
                // 8, and with none in that range it is 1. If 499 is taken, it falls back to the
                // largest Id overall, so with 499 and 600 the new Id is 601.
                var maxKey = Items
                    .Where(it => it.Id < 500 && it.Id > 0)
                    .Max(it => (int?)it.Id) ?? 0;
                if (maxKey == 499)
                {
                    maxKey = Items
                        .Max(it => it.Id);
                }

                maxKey++;
                item.Id = maxKey;
            }

            // проверить на наличие такого ключа
            var sameKeyItem = Items
                .FirstOrDefault(it => it.Id == item.Id && it.IsExists);
            if (sameKeyItem is not null)
            {
                e.ErrorText = "Элемент с таким ключом уже есть";
                e.Valid = false;
            }
        }

        if (string.IsNullOrEmpty(item.Value))
        {
            e.ErrorText = "Не задано значение";
            e.Valid = false;
        }
    }

    protected override void GridView_InitNewRow(object sender, InitNewRowEventArgs e)
    {
    }

    protected override async Task<IEnumerable<SchCustomizationDto>> ReadItemsAsync()
    {
#pragma warning disable CA2100
        // Reads every column of every row.
        const string cmdText = @"select * FROM oik_sch_customizations";
#pragma warning restore CA2100
        using OikSqlConnection connection = Infr.CreateOikSqlConnection();
        await connection.OpenAsync().ConfigureAwait(false);
        // Dapper buffers results by default, so the list is complete before the connection is
        // disposed; PopulateItemsAsync's own await returns to the caller's context.
        return await connection.DbConnection.QueryAsync<SchCustomizationDto>(cmdText).ConfigureAwait(false);
    }

    protected override void DbInsertOrUpdate(SchCustomizationDto dto)
    {
        using OikSqlConnection connection = Infr.CreateOikSqlConnection();
        // Opens synchronously, because it runs inside the grid's RowUpdated handler.
        connection.Open();
        DbInsertOrUpdate(connection.DbConnection, dto);
    }

    private void DbInsertOrUpdate(NpgsqlConnection connection, SchCustomizationDto dto)
    {
        if (dto is null)
            return;
        string sqlCmdText;
        sqlCmdText = @"SELECT exists(select 1 FROM oik_sch_customizations WHERE id=@id)";
        // The existence check by id chooses insert or update, so a row whose Id is already in the
        // table overwrites that record; the dto's properties supply the @ parameters.
        var isExists = connection.QueryFirstOrDefault<bool>(sqlCmdText, dto);
        if (!isExists)
        {
            sqlCmdText = @"INSERT INTO oik_sch_customizations (id, customization_id, value, voltage_level, color)
            VALUES(@id, @customizationid, @value, @voltagelevel, @color)";
        }
        else
        {
            sqlCmdText = @"UPDATE oik_sch_customizations
            SET customization_id=@customizationid, value=@value, voltage_level=@voltagelevel, color=@color
            WHERE id=@id";
        }
        connection.Execute(sqlCmdText, dto);
    }

    protected override void DbDelete(SchCustomizationDto dto)
    {
        using OikSqlConnection connection = Infr.CreateOikSqlConnection();
        connection.Open();
        DbDelete(connection.DbConnection, dto);
    }

    private void DbDelete(NpgsqlConnection connection, SchCustomizationDto dto)
    {
        if (dto is null)
            return;
        string sqlCmdText;

        sqlCmdText = @"SELECT exists(select 1 FROM oik_sch_customizations WHERE id=@id)";
        var isExists = connection.QueryFirstOrDefault<bool>(sqlCmdText, dto);
        // Rows that were never stored, with no matching id in the table, are skipped without a
        // delete.
        if (!isExists)
            return;

        sqlCmdText = @"DELETE FROM oik_sch_customizations WHERE id=@id";
        connection.Execute(sqlCmdText, dto);
    }
}
