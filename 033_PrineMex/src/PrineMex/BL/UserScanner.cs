using System;
using System.Linq;
using PrineMex.Interfaces;
using PrineMex.Logging;
using PrineMex.Utilities;
using PrineMex.Utilities.Data;

namespace PrineMex.BL;

/// <summary>
/// The directory's users on their schedules (tsysUserSchedule): each schedule that is due looks up its user
/// (ScanType 1) or queues the users under its directory path (2), then records when and with which error.
/// </summary>
public class UserScanner : IUserScanning
{
    private readonly IScanConfig scanConfig;
    private readonly IDB db;
    private readonly IActiveDirectory activeDirectory;
    private readonly IDateTimeService dateTimeService;

    public UserScanner(IScanConfig scanConfig, IDB db, IActiveDirectory activeDirectory, IDateTimeService dateTimeService)
    {
        this.scanConfig = scanConfig ?? throw new ArgumentNullException(nameof(scanConfig));
        this.db = db ?? throw new ArgumentNullException(nameof(db));
        this.activeDirectory = activeDirectory ?? throw new ArgumentNullException(nameof(activeDirectory));
        this.dateTimeService = dateTimeService ?? throw new ArgumentNullException(nameof(dateTimeService));
    }

    public void UserSchedule()
    {
        var now = dateTimeService.GetDatabaseDateTime();
        using (var connection = db.NewDbConnection())
        {
            foreach (var schedule in scanConfig.TsysUserSchedule.GetData().Where(s => s.IsScheduledNow(now)).ToList())
            {
                var error = string.Empty;
                try
                {
                    if (schedule.ScanType == 2)
                    {
                        activeDirectory.EnqueueScheduleUserAdsiPath(schedule.ScanTarget, schedule.NetbiosDomain, connection, out error);
                    }
                    else
                    {
                        activeDirectory.UserLookup(schedule.ScanTarget, schedule.NetbiosDomain, connection);
                    }
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    Logger.Info(ex, "Error during the user schedule");
                }

                db.ExecuteNonQuery(connection, "UPDATE tsysUserSchedule SET LastScanned = @l, ScanNow = 0, ErrorText = @e WHERE ScheduleID = @i",
                    db.NewDBParameter("@l", now), db.NewDBParameter("@e", error), db.NewDBParameter("@i", schedule.Id));
            }
        }
    }
}
