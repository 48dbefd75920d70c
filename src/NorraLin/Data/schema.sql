-- NorraLin database: load as root with  mysql < src/NorraLin/Data/schema.sql
CREATE DATABASE IF NOT EXISTS norralin;
CREATE USER IF NOT EXISTS 'norralin'@'localhost' IDENTIFIED BY 'norralin';
GRANT ALL PRIVILEGES ON norralin.* TO 'norralin'@'localhost';
USE norralin;

CREATE TABLE IF NOT EXISTS bribenia_scan_history (
    id INT AUTO_INCREMENT PRIMARY KEY,
    `serial` VARCHAR(100),
    matr_code VARCHAR(100),
    matr_code_compare VARCHAR(100),
    m_status VARCHAR(10),
    line_nm VARCHAR(50),
    location VARCHAR(50),
    type_ng VARCHAR(100),
    ipscan VARCHAR(50),
    created DATETIME,
    updated DATETIME
);

CREATE TABLE IF NOT EXISTS master_data (
    model_code VARCHAR(100),
    matr_code VARCHAR(100),
    motor_part VARCHAR(100),
    pba_main VARCHAR(100),
    damper VARCHAR(100),
    matr_spec VARCHAR(255)
);

CREATE TABLE IF NOT EXISTS master_data_sub (
    model_code VARCHAR(100),
    matr_code VARCHAR(100),
    motor_raw VARCHAR(100),
    matr_spec VARCHAR(255)
);
