/*
 * One row of AttendInfo.csv: an attendance event running from startDate to endDate (yyyyMMdd, UTC).
 */
public class CSVAttendInfo {
	public int key;
	public int startDate;
	public int endDate;
}
