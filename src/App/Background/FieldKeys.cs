using System;

namespace App.Background
{
    class FieldKeys
    {
        public const String IdKey = "id";
        public const String SeatNumberKey = "seat_number";
        public const String CodeKey = "code";
        public const String PortNumberKey = "port_number";
        public const String NameKey = "name";
        public const String UniqueNameKey = "unique_name";
        public const String RefreshIntervalKey = "refresh_interval";
        public const String BusinessNameKey = "business_name";
        public const String BusinessAddressKey = "business_address";
        public const String LastCentreIdKey = "last_centre_id";
        public const String SettingsKey = "settings";
        public const String CommandKey = "command";
        public const String IpKey = "ip";
        public const String DataKey = "data";
        public const String ServerIdKey = "server_id";
        public const String AccountEmailKey = "account_email";
        public const String ClientVersionKey = "client_version";
        public const String OngoingExamKey = "ongoing_exam";
        public const String ConnectedKey = "connected";
        public const String TestDataKey = "test_data";
        public const String TestCodeKey = "test_code";
        public const String RegnoKey = "regno";
        public const String ContentCodeKey = "content_code";
        public const String ContentNameKey = "content_name";
        public const String CategoryKey = "category";
        public const String LecturesKey = "lectures";
        public const String ClassKey = "class";
        public const String ClassesKey = "classes";
        public const String CandidateKey = "candidate";
        public const String CandidatesKey = "candidates"; 
        public const String FileSizeKey = "file_size";
        public const String FilePathKey = "file_path";
        public const String RelativePathKey = "relative_path";
        public const String FileHashKey = "file_hash";
        public const String ActivityTableKey = "activity_table";
        public const String TestTableKey = "test_table";
        public const String TypeKey = "type";
        public const String ContentKey = "content";
        public const String CbtKey = "cbt";
        public const String InfoKey = "info";
        public const String ConfigKey = "config";
        public const String DateKey = "date";
        public const String CaptureKey = "capture";
        public const String SubjectKey = "subject";
        public const String DeviceIdKey = "device_id";
        public const String ExpiryDateKey = "expiry_date";
        public const String CentreIdKey = "centre_id";
        public const String DeviceKey = "device";
    }
}
