-- Demo data for the report server stand-in (stubs/ReportServer/report_server.py).
-- Loaded into an in-memory SQLite database each time the stand-in starts; edits here
-- take effect on the next start. Names are invented (pinyin), not real patients.

CREATE TABLE patient (
    ID        INTEGER PRIMARY KEY,
    Name      TEXT NOT NULL,
    Gender    TEXT NOT NULL,       -- 'M' or 'F'
    Age       INTEGER NOT NULL,
    Ward      TEXT NOT NULL,       -- ward code, e.g. 'W1'
    Bed       TEXT NOT NULL,
    AdmitDate TEXT NOT NULL,       -- ISO date
    Diagnosis TEXT
);

INSERT INTO patient (ID, Name, Gender, Age, Ward, Bed, AdmitDate, Diagnosis) VALUES
    (1, 'Li Ming',      'M', 64, 'W1', '01', '2024-03-02', 'Community-acquired pneumonia'),
    (2, 'Wang Fang',    'F', 47, 'W1', '02', '2024-03-04', 'Type 2 diabetes mellitus'),
    (3, 'Zhang Wei',    'M', 71, 'W1', '05', '2024-03-05', 'Heart failure & hypertension'),
    (4, 'Liu Yang',     'F', 33, 'W2', '01', '2024-03-01', 'Acute appendicitis'),
    (5, 'Chen Jing',    'F', 58, 'W2', '03', '2024-03-06', 'Fractured left femur'),
    (6, 'Zhao Lei',     'M', 29, 'W3', '02', '2024-03-07', NULL);

CREATE TABLE nursing_record (
    ID            INTEGER PRIMARY KEY,
    PatientID     INTEGER NOT NULL REFERENCES patient(ID),
    RecordTime    TEXT NOT NULL,   -- ISO date and time
    Temperature   REAL,            -- degrees Celsius
    Pulse         INTEGER,         -- beats per minute
    Respiration   INTEGER,         -- breaths per minute
    BloodPressure TEXT,            -- systolic/diastolic mmHg
    Nurse         TEXT NOT NULL,
    Note          TEXT
);

INSERT INTO nursing_record (ID, PatientID, RecordTime, Temperature, Pulse, Respiration, BloodPressure, Nurse, Note) VALUES
    (1, 1, '2024-03-02 08:00', 38.2, 96, 22, '132/84', 'Sun Li',   'Cough with sputum; oxygen 2 L/min'),
    (2, 1, '2024-03-02 16:00', 37.6, 88, 20, '128/80', 'Zhou Min', 'Antibiotics given as ordered'),
    (3, 2, '2024-03-04 09:30', 36.8, 76, 18, '138/86', 'Sun Li',   'Fasting glucose 8.9 mmol/L'),
    (4, 3, '2024-03-05 10:00', 36.5, 102, 24, '156/94', 'Wu Hong', 'Oedema of both ankles; weight < 80 kg'),
    (5, 4, '2024-03-01 20:00', 37.9, 92, 20, '118/72', 'Zhou Min', 'Post-operative, wound dry'),
    (6, 5, '2024-03-06 07:45', 36.9, 80, 16, '124/78', 'Wu Hong', NULL);
