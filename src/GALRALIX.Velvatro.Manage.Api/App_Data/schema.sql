-- 主库表结构与内置系统管理员（admin / admin123）
create table sys_manager (
  Id int not null auto_increment primary key,
  LoginName varchar(50) not null,
  LoginPwd varchar(64) not null,
  Rights text,
  CurStatus int not null default 0,
  IsSystemManager tinyint(1) not null default 0,
  IsDeleted tinyint(1) not null default 0,
  CreateTime datetime not null
) default charset = utf8mb4;

create table sys_managertoken (
  Id int not null auto_increment primary key,
  ManagerId int not null,
  Token varchar(512) not null,
  IsDeleted tinyint(1) not null default 0,
  CreateTime datetime not null
) default charset = utf8mb4;

create table sys_platform (
  RecId int not null auto_increment primary key,
  PlatformCode varchar(50),
  PlatformName varchar(100) not null,
  AppKey varchar(200),
  AppSecret varchar(200),
  AuthorizeUrl varchar(500),
  UnauthorizeUrl varchar(500),
  CallBackUrl varchar(500),
  Creator varchar(50),
  CreateTime datetime not null,
  IsStop tinyint(1)
) default charset = utf8mb4;

create table basic_meminfo (
  RecId int not null auto_increment primary key,
  MemName varchar(50),
  ShopName varchar(100),
  Phone varchar(20),
  Address varchar(200),
  ProvinceCode varchar(20),
  CityCode varchar(20),
  AreaCode varchar(20),
  CreateTime datetime not null
) default charset = utf8mb4;

create table sys_province (ProvinceCode varchar(20) not null primary key, ProvinceName varchar(50) not null) default charset = utf8mb4;
create table sys_city (CityCode varchar(20) not null primary key, CityName varchar(50) not null) default charset = utf8mb4;
create table sys_area (AreaCode varchar(20) not null primary key, AreaName varchar(50) not null) default charset = utf8mb4;

insert into sys_manager (LoginName, LoginPwd, Rights, CurStatus, IsSystemManager, IsDeleted, CreateTime)
values ('admin', md5('admin123'), '', 0, 1, 0, now());
