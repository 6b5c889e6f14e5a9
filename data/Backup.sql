-- Schema of data\Backup.mdb, the database that both programs open. The build makes the file
-- from this script with sqlite3. Dates are kept as text in the form DateTime.ToString() gives.
CREATE TABLE IF NOT EXISTS tbl_user_details (
	nuser_id INTEGER PRIMARY KEY,
	vuser_name TEXT DEFAULT '',
	vpassword TEXT DEFAULT '',
	vlinux_login TEXT DEFAULT '',
	vstatus TEXT DEFAULT '',
	ddate_download TEXT,
	ddate_first_use TEXT,
	ddate_activation TEXT
);

CREATE TABLE IF NOT EXISTS tbl_jobs (
	njob_id INTEGER PRIMARY KEY AUTOINCREMENT,
	vjob_name TEXT,
	ddate_created TEXT,
	vdel_status TEXT DEFAULT '0',
	vsys_schedule_name TEXT DEFAULT '',
	vcomments TEXT DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_jobdetails (
	njob_det_id INTEGER PRIMARY KEY AUTOINCREMENT,
	njob_id INTEGER,
	vname TEXT,
	vsource TEXT,
	vsource_type TEXT,
	vdestination TEXT DEFAULT '',
	vdest_type TEXT,
	vactual_copy TEXT DEFAULT '',
	voverwrite TEXT,
	vinit_status TEXT DEFAULT 'O',
	vdel_status TEXT DEFAULT '0'
);

CREATE TABLE IF NOT EXISTS tbl_jobprocess (
	njob_proc_id INTEGER PRIMARY KEY AUTOINCREMENT,
	vname TEXT,
	njob_det_id INTEGER,
	vactual_copy TEXT,
	ddateofcopy TEXT
);

CREATE TABLE IF NOT EXISTS tbl_schedule (
	njob_id INTEGER PRIMARY KEY,
	vschedule_type TEXT,
	dstart_date TEXT,
	vstart_time TEXT,
	vweek_days TEXT DEFAULT '',
	nmonth_day INTEGER DEFAULT 0,
	vmonths TEXT DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_schedule_log (
	nlog_id INTEGER PRIMARY KEY AUTOINCREMENT,
	vjob_name TEXT,
	vschedule_status TEXT,
	vreason TEXT,
	ddate TEXT,
	vaction TEXT,
	vstart_status TEXT,
	vend_status TEXT
);

CREATE TABLE IF NOT EXISTS tbl_scheduler_old (
	njob_id INTEGER,
	vsys_schedule_name TEXT DEFAULT ''
);

CREATE TABLE IF NOT EXISTS tbl_error_log (
	nerror_id INTEGER PRIMARY KEY AUTOINCREMENT,
	vjob_name TEXT,
	verror_code TEXT,
	verror_reason TEXT,
	ddate_reported TEXT,
	vstatus TEXT
);
